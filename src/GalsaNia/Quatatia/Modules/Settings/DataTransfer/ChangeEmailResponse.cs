/*
 * Data holder pairing a boolean Result with an Email string.
 */
namespace GalsaNia.Quatatia.Modules.Settings.DataTransfer
{
    public class ChangeEmailResponse
    {
        public bool Result { get; set; }

        public string Email { get; set; }
    }
}
