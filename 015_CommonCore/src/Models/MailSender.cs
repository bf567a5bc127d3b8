/*
 * Builds a Simple MAPI message in unmanaged memory with one attachment per path and hands it to
 * MAPISendMail with the dialog flag, so the mail program shows the message for the user to finish.
 * The attachment array is allocated as one block and filled entry by entry. In the finally block,
 * each entry's marshalled strings are released before the block is freed. A return code above user
 * abort becomes an IOException, while success and cancellation return quietly.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Common.Core.Interfaces;

namespace Common.Core.Models
{
    /// <summary>
    /// Opens a new message of the user's mail program with the files attached (Simple MAPI); the
    /// user writes and sends it there.
    /// </summary>
    public class MailSender : IMailSender
    {
        /// <summary>
        /// MapiLogonUI lets the mail program ask the user to log on, and MapiDialog shows the
        /// message instead of sending it at once.
        /// </summary>
        private const int MapiLogonUI = 0x1;
        private const int MapiDialog = 0x8;
        /// <summary>
        /// Return code 0 is success and 1 means the user cancelled; only values above 1 are errors.
        /// </summary>
        private const int MapiUserAbort = 1;

        public void ShareFilesEmail(string[] pathes)
        {
            var size = Marshal.SizeOf(typeof(MapiFileDesc));
            // One contiguous array of MapiFileDesc entries, each size bytes apart, which the Files
            // pointer of MapiMessage points at.
            var files = Marshal.AllocHGlobal(size * pathes.Length);
            try
            {
                for (var i = 0; i < pathes.Length; i++)
                {
                    // Position -1 keeps the attachment out of the message text.
                    var file = new MapiFileDesc { Position = -1, Path = pathes[i], Name = System.IO.Path.GetFileName(pathes[i]) };
                    Marshal.StructureToPtr(file, files + i * size, false);
                }

                var message = new MapiMessage { FileCount = pathes.Length, Files = files };
                var result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUI | MapiDialog, 0);
                if (result > MapiUserAbort)
                {
                    throw new IOException("The mail program could not open the message (MAPI error " + result + ").");
                }
            }
            finally
            {
                for (var i = 0; i < pathes.Length; i++)
                {
                    // Frees the ANSI strings that StructureToPtr allocated for Path and Name in
                    // each entry.
                    Marshal.DestroyStructure(files + i * size, typeof(MapiFileDesc));
                }

                Marshal.FreeHGlobal(files);
            }
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// A class, so it is passed to MAPISendMail as a pointer to the structure; its field order
        /// must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string Path;
            public string Name;
            public IntPtr Type;
        }
    }
}
