/*
 * Controls a native screen-sharing client: starting it, choosing a source, sharing and viewing,
 * stopping and releasing it, and joining, leaving or ending remote control. Each Select method
 * reports through a SelectionCallback, whose source argument has the same IntPtr type that Share
 * takes.
 */
using System;

namespace RenveDex.Screen
{
    public interface IScreenClient
    {
        void Start();

        void SelectDefault(SelectionCallback selectionCallback);

        void SelectWindow(SelectionCallback selectionCallback);

        void SelectDesktop(SelectionCallback selectionCallback);

        void SelectVirtualDesktop(SelectionCallback selectionCallback);

        void Share(IntPtr source);

        void Unshare();

        void View();

        void UnView();

        void Stop();

        /// <summary>
        /// RosterViewModel's cleanup calls Stop first and Destroy after, dropping its own reference
        /// in between.
        /// </summary>
        void Destroy();

        void RemoteControlCancelJoin();

        void RemoteControlLeave();

        void RemoteControlEnd();

        void RemoteControlJoin(RemoteControlJoinRequestCallback joinRequestCallback);

        /// <summary>
        /// All six host-side remote-control callbacks are registered in a single call.
        /// </summary>
        void RemoteControlSetCallbacks(RemoteControlHostDisplayDialog displayDialogCallback, RemoteControlBeginSession beginSessionCallback, RemoteControlAddParticipant addParticipantCallback, RemoteControlRemoveParticipant removeParticipantCallback, RemoteControlRenderParticipantEvent renderParticipantEventCallback, RemoteControlSessionEnded sessionEndedCallback);
    }
}
