/*
 * Declares the managed shapes of a native screen-client API. The enums' numeric values must match
 * the native ones, the sequential structs are copied field by field to and from native memory, and
 * the Cdecl delegates describe function pointers in both directions. screen_client_interface_t is
 * a table of native functions that each take the peer pointer first. screen_client_reachability_s
 * is a smaller table of the same kind. Callbacks into managed code carry an IntPtr ctx alongside
 * their data.
 */
using System;
using System.Runtime.InteropServices;

namespace RenveDex.Screen
{
    /// <summary>
    /// Values count from 0 in declared order, from OPEN = 0 up to REMOTE_CONTROLLING_END = 14.
    /// Inserting or reordering a member shifts every later value and breaks agreement with the
    /// native numbers.
    /// </summary>
    public enum ScreenClientState
    {
        SCREEN_CLIENT_STATE_OPEN,
        SCREEN_CLIENT_STATE_RECONNECTING,
        SCREEN_CLIENT_STATE_CLOSE,
        SCREEN_CLIENT_STATE_FAIL,
        SCREEN_CLIENT_STATE_PROXY_AUTH_FAIL,
        SCREEN_CLIENT_STATE_RECEIVE_SCREEN_CAPTURE,
        SCREEN_CLIENT_STATE_PRESENTER_START,
        SCREEN_CLIENT_STATE_PRESENTER_SWITCH,
        SCREEN_CLIENT_STATE_PRESENTER_END,
        SCREEN_CLIENT_STATE_SHARING_START,
        SCREEN_CLIENT_STATE_SHARING_STOP,
        SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_START,
        SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_END,
        SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_START,
        SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_END
    }

    public enum screen_client_loglevel_t
    {
        /// <summary>
        /// Numbering starts at 1, so TRACE is 1 and FATAL is 6; a value of 0 matches no member.
        /// </summary>
        SCREEN_CLIENT_LOG_LEVEL_TRACE = 1,
        SCREEN_CLIENT_LOG_LEVEL_DEBUG,
        SCREEN_CLIENT_LOG_LEVEL_INFO,
        SCREEN_CLIENT_LOG_LEVEL_WARNING,
        SCREEN_CLIENT_LOG_LEVEL_ERROR,
        SCREEN_CLIENT_LOG_LEVEL_FATAL
    }

    public enum remote_control_host_dialog_type_t
    {
        REMOTE_CONTROL_DIALOG_REQUEST_JOIN,
        REMOTE_CONTROL_DIALOG_CANT_CONTROL_APP_SHARE
    }

    /// <summary>
    /// NO is 0, YES is 1 and UNKNOWN is 2; HandleRequestControlJoinRequest acts only on YES.
    /// </summary>
    public enum remote_control_join_request_response_t
    {
        REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO,
        REMOTE_CONTROL_PARTICIPATION_RESPONSE_YES,
        REMOTE_CONTROL_PARTICIPATION_RESPONSE_UNKNOWN
    }

    /// <summary>
    /// NO is 0 and YES is 1, the values sent back through RemoteControlHostDisplayDialogCallback.
    /// </summary>
    public enum remote_control_join_approval_response_t
    {
        REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_NO,
        REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_YES
    }

    public enum remote_control_event_type_t
    {
        REMOTE_CONTROL_EVENT_KEYBOARD,
        REMOTE_CONTROL_EVENT_MOUSE
    }

    public enum remote_control_event_base_type_t
    {
        REMOTE_CONTROL_EVENT_KEY_DOWN,
        REMOTE_CONTROL_EVENT_KEY_RELEASE,
        REMOTE_CONTROL_EVENT_MOUSE_MOVE,
        REMOTE_CONTROL_EVENT_MOUSE_DOWN,
        REMOTE_CONTROL_EVENT_MOUSE_UP,
        REMOTE_CONTROL_EVENT_MOUSE_DOUBLE_CLICK,
        REMOTE_CONTROL_EVENT_RIGHT_BTN_DOWN,
        REMOTE_CONTROL_EVENT_RIGHT_BTN_UP,
        REMOTE_CONTROL_EVENT_MOUSE_VSCROLL,
        REMOTE_CONTROL_EVENT_MOUSE_HSCROLL
    }

    /// <summary>
    /// Sequential layout keeps the fields in declared order, so the struct matches a native record
    /// of two ints followed by a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScreenClientImage
    {
        public int width;
        public int height;
        /// <summary>
        /// buf is a raw native pointer; no size is stored beyond width and height.
        /// </summary>
        public IntPtr buf;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct remote_control_event_base_t
    {
        /// <summary>
        /// type is a plain int rather than an enum, so any value passes through marshaling
        /// unchecked.
        /// </summary>
        public int type;
        public int arg1;
        public int arg2;
        public int arg3;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct remote_control_event_t
    {
        /// <summary>
        /// An enum field marshals as its underlying int, so this record is an int tag followed by
        /// the four-int base event.
        /// </summary>
        public remote_control_event_type_t type;
        public remote_control_event_base_t theEvent;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct remote_control_participant_t
    {
        /// <summary>
        /// LPStr reads name from a pointer to a null-terminated ANSI string; Marshal.PtrToStructure
        /// copies that text into a managed string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string name;
    }

    /// <summary>
    /// Cdecl must match the native calling convention. A delegate handed to native code as a
    /// function pointer must stay referenced from managed code for as long as native code may call
    /// it, or the garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScreenClientCallback(ScreenClientState state, IntPtr screenClientImage, IntPtr ctx);
    /// <summary>
    /// msg arrives as a managed string marshaled from a native character pointer by the default
    /// rules.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ScreenClientLogCallback(screen_client_loglevel_t level, string msg, IntPtr ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SelectionCallback(IntPtr source, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlJoinRequestCallback(remote_control_join_request_response_t response, IntPtr participant, IntPtr ctx);
    /// <summary>
    /// The receiver of RemoteControlHostDisplayDialog gets one of these and its callback_ctx, and
    /// can answer by invoking it with an approval value and that same callback_ctx.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlHostDisplayDialogCallback(remote_control_join_approval_response_t response, IntPtr callback_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlHostDisplayDialog(remote_control_host_dialog_type_t type, IntPtr arg1, IntPtr ctx, RemoteControlHostDisplayDialogCallback callback, IntPtr callback_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlEventCallback(IntPtr theEvent, IntPtr ctx);
    /// <summary>
    /// Like the dialog callback, the session start hands managed code a RemoteControlEventCallback
    /// together with its own ctx.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlBeginSession(IntPtr remoteControlClient, RemoteControlEventCallback localEventCallback, IntPtr localEventCallbackCtx, IntPtr client_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlAddParticipant(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr client_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlRemoveParticipant(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr client_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlRenderParticipantEvent(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr theEvent, IntPtr client_ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RemoteControlSessionEnded(IntPtr remoteControlClient, IntPtr client_ctx);

    /// <summary>
    /// These types describe functions that native code exposes; every one takes the native peer
    /// pointer as its first argument.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScreenClientPeerCall(IntPtr peer);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScreenClientSelect(IntPtr peer, IntPtr callback, IntPtr ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScreenClientShare(IntPtr peer, IntPtr source);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ScreenClientDestroy(IntPtr peer);
    /// <summary>
    /// Takes the six callback pointers as IntPtr plus one ctx, matching the six delegates passed to
    /// IScreenClient.RemoteControlSetCallbacks.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ScreenClientRemoteControlSetCallbacks(IntPtr peer, IntPtr displayDialog, IntPtr beginSession, IntPtr addParticipant, IntPtr removeParticipant, IntPtr renderParticipantEvent, IntPtr sessionEnded, IntPtr ctx);

    /// <summary>
    /// Field order must match the native function table, and each delegate field is marshaled from
    /// a function pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct screen_client_interface_t
    {
        public ScreenClientPeerCall Start;
        public ScreenClientSelect SelectDefault;
        public ScreenClientSelect SelectWindow;
        public ScreenClientSelect SelectDesktop;
        public ScreenClientSelect SelectVirtualDesktop;
        public ScreenClientShare Share;
        public ScreenClientPeerCall UnShare;
        public ScreenClientPeerCall View;
        public ScreenClientPeerCall UnView;
        public ScreenClientPeerCall Stop;
        public ScreenClientDestroy Destroy;
        public ScreenClientPeerCall RemoteControlCancelJoin;
        public ScreenClientPeerCall RemoteControlLeave;
        public ScreenClientPeerCall RemoteControlEnd;
        /// <summary>
        /// The join request reuses the ScreenClientSelect shape of peer, callback and ctx.
        /// </summary>
        public ScreenClientSelect RemoteControlJoinRequest;
        public ScreenClientRemoteControlSetCallbacks RemoteControlSetCallbacks;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScreenClientReachable(IntPtr reachability_peer);

    /// <summary>
    /// Two-entry table: reachable returns an int for the peer, and destroy has the same shape as
    /// the client table's Destroy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct screen_client_reachability_s
    {
        public ScreenClientReachable reachable;
        public ScreenClientDestroy destroy;
    }
}
