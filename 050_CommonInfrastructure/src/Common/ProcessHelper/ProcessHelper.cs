/*
 * Finds the name of the process that started the current one by taking a Windows snapshot of all
 * processes, walking its entries until it reaches the current process id, and looking up that
 * entry's parent id. The snapshot handle is closed in the finally block whichever way the walk
 * ends. An entry that is never found, or one of the four caught exception kinds, ends in an empty
 * string, while any other exception reaches the caller.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Common.Infrastructure.Common.ProcessHelper.Types;

namespace Common.Infrastructure.Common.ProcessHelper
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Asks the snapshot to list every process in the system.
        /// </summary>
        private const uint TH32CS_SNAPPROCESS = 0x00000002;

        /// <summary>
        /// The name of the process that started this one, or an empty string where it cannot be
        /// found.
        /// </summary>
        public static string GetCurrentProcessParent()
        {
            try
            {
                var currentId = (uint)Process.GetCurrentProcess().Id;
                var snapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
                try
                {
                    // dwSize must hold the structure's size before the first Process32First call,
                    // or the walk does not start.
                    var entry = new PROCESSENTRY32 { dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32)) };
                    // Process32First fills entry with the first process and Process32Next with
                    // each following one; the loop ends when either returns false.
                    for (var found = Process32First(snapshot, ref entry); found; found = Process32Next(snapshot, ref entry))
                    {
                        if (entry.th32ProcessID == currentId)
                        {
                            // GetProcessById throws ArgumentException when the parent id names no
                            // running process, and the catch below turns that into an empty
                            // string.
                            return Process.GetProcessById((int)entry.th32ParentProcessID).ProcessName;
                        }
                    }
                }
                finally
                {
                    // Runs on every path out of the try, including the early return, so the handle
                    // is released once.
                    CloseHandle(snapshot);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is DllNotFoundException || e is EntryPointNotFoundException || e is InvalidOperationException)
            {
                // The parent has exited, or the system has no process snapshots.
            }

            return string.Empty;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll")]
        private static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        private static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);
    }
}
