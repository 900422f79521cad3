using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using RenveDex.ApplicationManagement.WINAPI;

namespace RenveDex.ApplicationManagement
{
    public static class MiniDump
    {
        /// <summary>
        /// Writes a minidump of this process to the file; exceptionPointers (or IntPtr.Zero) points at the
        /// EXCEPTION_POINTERS of the exception being handled.
        /// </summary>
        public static void MiniDumpToFile(string fileName, Dbghelp.MINIDUMP_TYPE dumpType, IntPtr exceptionPointers)
        {
            // fileName must contain a directory part, because a bare file name gives an empty
            // directory name, which CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            // FileMode.Create overwrites any dump already at this path.
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
            {
                var process = Process.GetCurrentProcess();
                // This raw handle is valid only while the stream is open, so the dump must be
                // written inside this using block.
                var fileHandle = file.SafeFileHandle.DangerousGetHandle();
                bool written;
                if (exceptionPointers == IntPtr.Zero)
                {
                    written = Dbghelp.MiniDumpWriteDump(process.Handle, (uint)process.Id, fileHandle, dumpType, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    // ClientPointers 0 says the EXCEPTION_POINTERS address lies in this process.
                    // ThreadId is the calling thread, so call this on the thread that is handling
                    // the exception.
                    var exceptionInformation = new Dbghelp.MINIDUMP_EXCEPTION_INFORMATION
                    {
                        ThreadId = Dbghelp.GetCurrentThreadId(),
                        ExceptionPointers = exceptionPointers,
                        ClientPointers = 0
                    };
                    written = Dbghelp.MiniDumpWriteDump(process.Handle, (uint)process.Id, fileHandle, dumpType, ref exceptionInformation, IntPtr.Zero, IntPtr.Zero);
                }

                if (!written)
                {
                    // The error code is available because both imports set SetLastError, and it
                    // must be read before any other native call.
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
        }
    }
}
