namespace GalsaNia.Quatatia.Modules.Friends
{
    public class ValidateInviteResult
    {
        public bool IsEmail;

        public string Username;

        public ValidateInviteState State;

        public string Email;
    }
}
