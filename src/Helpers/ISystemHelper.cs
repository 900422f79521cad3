/*
 * Gathers machine-level services behind one interface. It covers device token and user agent, idle
 * time in milliseconds, blocking idle-timeout actions, and install checks for .NET, Outlook and a
 * plugin. It also handles trusted-site and jump-list setup, capability values, hardware queries
 * and a 64-bit check, bracketed by Init and Release.
 */
namespace RenveDex.Helpers
{
    public interface ISystemHelper
    {
        void Init();
        void Release();

        string GetDeviceToken();
        uint GetSystemIdleMS();
        string UserAgent { get; }

        void BlockSystemActionWhenIdleTimeout();
        void ReleaseSystemActionWhenIdleTimeout();

        bool IsDotNetInstalled(int majorVersion, int minorVersion, bool client);
        bool IsOutlookInstalled();
        bool IsPluginInstalled();
        void AddTrustedSite();
        bool InstallOutlookPlugin(bool installFromSetting = false);
        void RemoveTrustedSite();
        void InitJumpList();
        void ClearJumpList();

        int GetClientPushCapabilities();
        int GetClientCapabilities();
        string GetHardwareInformation(HardwareKeyEnum key);
        bool Is64BitSystem();
    }
}
