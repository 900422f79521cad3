/*
 * Builds a Feedback record from optional comments, call details and email, and submits it through
 * the shared feedback repository. Both codec fields are always fixed to the same value. Success is
 * ignored; failure is logged and shown as a general error.
 */
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;

using System;

namespace RenveDex.Helpers
{
    class FeedbackHelper
    {
        public static void SendFeedBack(
            string comments = null,
            bool isAttached = false,
            String callId = null,
            String callRating = null,
            string email = null)
        {
            IEvmevoRepository<Feedback> feedbackRepo = EvmevoRepository<Feedback>.Instance;
            Feedback _fb = new Feedback
            {
                Comments = comments,
                SpeakerCodec = "opus_medium",
                MicCodec = "opus_medium",
                CallId = callId,
                CallRating = callRating,
                Email = email,
                ClientLogs = isAttached ? new Attachment() : null
            };

            feedbackRepo.Create(_fb, delegate(Feedback feedback)
            {
            }, delegate (IEvmevoRepositoryError err)
            {
                LogManager.Instance.LogError("Error sending feedback..." + err.Message);
                // The repository error itself shows the dialog after it is logged.
                err.ShowGeneralError(true);
            }, true);
        }
    }
}
