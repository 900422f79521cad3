/*
 * Error passed to repository error callbacks. It carries a numeric Code and a Message, predicates
 * that classify the failure, and ShowGeneralError, whose isUserAction flag defaults to true.
 * PasscodeReminder and ProfileAvailabilitiy pass true, while TextMessage.MarkState passes false.
 */
namespace RenveDex.Models.Repositories
{
    public interface IEvmevoRepositoryError
    {
        int Code { get; set; }
        string Message { get; set; }

        bool IsAuthError();
        bool IsUnprocessableEntityError();
        bool AreCredentialsMissing();
        bool HasErrorCodeForKey(int err, string key);
        string GetWhitelistTokenFromError();
        void ShowGeneralError(bool isUserAction = true);
        bool IsRolePermissionDisabled();
        bool IsRecipientRolePermissionDisabled();
        bool IsAttachmentPermissionDisabled();
        bool IsRoomTooBigForAllMention();
        bool IsRoomTooBigForPresentMention();
        bool IsPaywallDisabledError();
        bool IsPaywallDisabledForHostError();
    }
}
