/*
 * Creates native video clients on the UI thread and turns a failed construction into an error
 * report plus an exception on the calling thread. The singleton can be swapped through SetMock and
 * ResetMock.
 */
using System;
using RenveDex.Helpers;
using RenveDex.Video;

namespace RenveDex.Managers
{
    public class VideoClientManager : IVideoClientManager
    {
        private static IVideoClientManager _instance;

        public static IVideoClientManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VideoClientManager();
                }
                return _instance;
            }
        }

        public static void SetMock(IVideoClientManager mock) { _instance = mock; }
        public static void ResetMock() { _instance = null; }
        public IVideoClient CreateVideoClient(
            string authToken,
            int callId,
            string control_url,
            string stun_server_url,
            video_client_service_type_t video_client_service_type,
            VideoClient.VideoClientRendererRender rendererDel,
            VideoClient.VideoClientObserverServiceState observerDel,
            VideoClient.VideoClientObserverCameraSendAvailable cameraSendAvailableDel,
            VideoClient.VideoClientLoggingLog loggingDel,
            VideoClient.VideoClientCaptureDeviceEvents captureDeviceEventsDel)
        {
            VideoClient vc = null;
            var createFailed = false;

            // vc and createFailed are read right after Invoke, so this relies on Invoke running
            // the delegate to completion before it returns.
            UIRunner.Instance.Invoke(() =>
            {
                try
                {
                    vc = new VideoClient(
                    authToken,
                    callId,
                    control_url,
                    stun_server_url,
                    video_client_service_type,
                    rendererDel, observerDel,
                    cameraSendAvailableDel,
                    loggingDel,
                    captureDeviceEventsDel);
                }
                catch (ApplicationException)
                {
                    // Only ApplicationException is caught here; the flag carries the failure out
                    // of the UI-thread delegate so it can be thrown on the caller's thread.
                    createFailed = true;
                }
            });
            if (createFailed)
            {
                // The report is sent on a separate thread so the caller gets the exception without
                // waiting for it.
                new System.Threading.Thread( () =>
                {
                    AirbrakeHelper.SendAirbrakeException(new ApplicationException(string.Format("Video client initialization failed.")), "", "");
                }).Start();

                // The rethrown exception carries no details of the original one.
                throw new ApplicationException();
            }

            return vc;
        }
    }
}
