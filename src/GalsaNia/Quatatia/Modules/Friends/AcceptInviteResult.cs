/*
 * Outcome of accepting an invite: a success flag and a validation state as the reason.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public class AcceptInviteResult
    {
        public bool Success { get; set; }

        public ValidateInviteState Reason { get; set; }
    }
}
