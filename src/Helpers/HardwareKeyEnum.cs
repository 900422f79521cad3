/*
 * Names Windows WMI hardware classes, one per key that ISystemHelper.GetHardwareInformation
 * accepts.
 */
namespace RenveDex.Helpers
{
    public enum HardwareKeyEnum
    {
        Win32_ComputerSystem,
        Win32_OperatingSystem,
        Win32_Processor,
        Win32_Keyboard,
        Win32_PointingDevice,
        Win32_SoundDevice,
        Win32_DisplayConfiguration,
        Win32_VideoController,
        Win32_USBController
    }
}
