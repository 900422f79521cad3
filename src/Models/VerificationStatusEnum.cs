/*
 * Verification states run from none (0) through verification_pending and unverified to verified
 * (3).
 */
namespace RenveDex.Models
{
    public enum VerificationStatusEnum
    {
        none,
        verification_pending,
        unverified,
        verified
    }
}
