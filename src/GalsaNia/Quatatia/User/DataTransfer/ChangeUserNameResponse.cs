/*
 * Data object returned when the user name is changed: the resulting name, a success flag and a
 * state string.
 */
namespace GalsaNia.Quatatia.User.DataTransfer
{
    public class ChangeUserNameResponse
    {
        /// <summary>
        /// Known values of State when the change was refused.
        /// </summary>
        public const string CHANGE_NAME_STATE_USER_EXISTS = "user_exists";
        public const string CHANGE_NAME_STATE_SAME_NAME = "same_name";

        public ChangeUserNameResponse()
        {
        }

        public string Username { get; set; }

        public bool Success { get; set; }

        public string State { get; set; }
    }
}
