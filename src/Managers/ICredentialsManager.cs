/*
 * Stores and reads Credentials; SaveCredentials reports success as a bool, and ClearPassword is
 * separate from a full reset.
 */
namespace RenveDex.Managers
{
    public interface ICredentialsManager
    {
        bool SaveCredentials(Credentials credentials);
        void ClearPassword();

        Credentials GetCredentials();

        void ResetCredentials();
    }
}
