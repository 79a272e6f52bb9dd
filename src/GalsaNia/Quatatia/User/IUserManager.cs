using System;

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The logged-in player: login (device or saved account), account and level, name and account
	/// changes.
	/// </summary>
	public interface IUserManager
	{
		#region Properties

		IUser User { get; }

		ILevel Level { get; }

		#endregion


		#region Methods

		void Login( string deviceId = "", string language = "" );

		void ValidateVersion( Version gameVersion );

		void ValidateLogin( string username, string password );

		void RefreshLevel();

		void ChangeUserName( string newName );

		void SetAccountData( string username, string password );

		void LoginWithUserdata( string username, string password );

		void SwitchToOriginalAccount();

		string GetOriginalAccountIdentifier();

		#endregion
	}
}
