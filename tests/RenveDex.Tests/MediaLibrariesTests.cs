using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using RenveDex.Audio;
using RenveDex.Screen;
using RenveDex.Tests.Support;
using RenveDex.Video;
using Xunit;

namespace RenveDex.Tests
{
    // The meeting's media clients through the stand-ins of the native media libraries (stubs/NativeMedia), built for this
    // machine: no media flows and there are no devices, but each table of functions the C# reads back works.
    public class MediaLibrariesTests : AppTest
    {
        // Video: the table of MediaClient.dll lists the cameras, and there are none.
        [Fact]
        public void VideoClientListsNoCameras()
        {
            Assert.Empty(VideoClient.GetVideoCaptureDevices());
        }

        // Screen: a screen client is created from ScreenClient.dll; its Start opens it (the meeting waits for OPEN), then
        // Destroy frees it, each on the screen client's dispatcher thread.
        [Fact]
        public void ScreenClientStartsOpenAndIsDestroyed()
        {
            var states = new ConcurrentQueue<ScreenClientState>();
            ScreenClientCallback callback = (state, image, ctx) => { states.Enqueue(state); return 0; };
            ScreenClientLogCallback log = (level, msg, ctx) => { };
            var client = new ScreenClient(5, "Ann", Server.Url, "tok", 10, callback, log, IntPtr.Zero);
            var done = new ManualResetEventSlim();

            client.Start();
            client.Destroy();
            ScreenClient.DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(done.Set));

            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { ScreenClientState.SCREEN_CLIENT_STATE_OPEN }, states.ToArray());
            GC.KeepAlive(callback);
            GC.KeepAlive(log);
        }

        // Audio: an audio client of AudioClient.dll keeps the mic mute it is given, lists no devices and names no current one.
        [Fact]
        public void AudioClientKeepsTheMicMute()
        {
            using (var client = new AudioClient())
            {
                client.Muted = true;
                Assert.True(client.Muted);
                client.Muted = false;
                Assert.False(client.Muted);
                Assert.Empty(client.GetAudioDevices());
                var mic = new StringBuilder("none", 64);
                client.GetMicDevice(mic, mic.Capacity);
                Assert.Equal("", mic.ToString());
                var speaker = new StringBuilder("none", 64);
                client.GetSpkDevice(speaker, speaker.Capacity);
                Assert.Equal("", speaker.ToString());
            }
            AudioClient.StaticAudioClient = null;
        }
    }
}
