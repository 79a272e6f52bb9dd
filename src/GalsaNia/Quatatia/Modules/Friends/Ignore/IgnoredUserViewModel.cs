namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
	/// <summary>
	/// One row of the ignore list: shows the blocked user's name.
	/// </summary>
	public class IgnoredUserViewModel : ViewModelBehavior
	{
		public UILabel Name;

		private VOFriend _ignoredUser;

		public VOFriend IgnoredUser
		{
			get { return _ignoredUser; }
			set
			{
				_ignoredUser = value;
				if (Name != null)
				{
					Name.text = value != null ? value.Name : string.Empty;
				}
			}
		}
	}
}
