// Stand-in for the Outlook primary interop assembly (Microsoft.Office.Interop.Outlook and
// office.dll's Microsoft.Office.Core). Outlook is a host program and can't be had here: this
// plain stand-in behaves as a machine without Outlook, whose COM server can't be created,
// which ScheduleDialogViewModel already handles. It holds only the members that class calls.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public class COMAddIn
    {
        public string ProgId { get; set; }
        public bool Connect { get; set; }
    }
}

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderCalendar = 9 }

    public enum OlItemType { olAppointmentItem = 1 }

    public enum OlMeetingStatus { olMeeting = 1 }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG: Outlook is not installed.
            throw new COMException("Outlook is not available on this machine.", unchecked((int)0x80040154));
        }

        public IEnumerable<Microsoft.Office.Core.COMAddIn> COMAddIns { get; private set; }

        public NameSpace GetNamespace(string type)
        {
            return new NameSpace();
        }

        public object CreateItem(OlItemType itemType)
        {
            return new AppointmentItem();
        }
    }

    public class NameSpace
    {
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            return new MAPIFolder();
        }
    }

    public class MAPIFolder
    {
    }

    public class AppointmentItem
    {
        public OlMeetingStatus MeetingStatus { get; set; }
        public string Mileage { get; set; }

        public void Display(bool modal)
        {
        }
    }
}
