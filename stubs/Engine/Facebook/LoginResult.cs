// Stand-in for the Facebook SDK for Unity's result types (IResult, ILoginResult, LoginResult, AccessToken).
namespace Facebook.Unity
{
	/// <summary>
	/// Fields come straight from constructor arguments; unlike the SDK, nothing parses RawResult.
	/// </summary>
	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class LoginResult : ILoginResult
	{
		public LoginResult(string rawResult, string error, bool cancelled, AccessToken accessToken)
		{
			RawResult = rawResult;
			Error = error;
			Cancelled = cancelled;
			AccessToken = accessToken;
		}

		public bool Cancelled { get; }
		public string Error { get; }
		public string RawResult { get; }
		public AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public AccessToken(string tokenString)
		{
			TokenString = tokenString;
		}

		public string TokenString { get; }
	}
}
