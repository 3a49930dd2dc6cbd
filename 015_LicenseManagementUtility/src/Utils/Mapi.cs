/*
 * Builds Simple MAPI structures in unmanaged memory from the recipients and attachments added so
 * far, calls MAPISendMail with them, and frees them afterwards. AddRecipientTo and AddAttachment
 * only queue strings. SendMailPopup converts them through ToArray, and Free releases each array
 * whether the call returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LicenseManagementUtility.Utils
{
    /// <summary>
    /// Hands a mail to the user's mail program through Simple MAPI (MAPISendMail in mapi32.dll),
    /// which opens it for editing before it is sent.
    /// </summary>
    public class Mapi
    {
        private const int MAPI_TO = 1;
        private const int MAPI_LOGON_UI = 0x00000001;
        /// <summary>
        /// LOGON_UI lets MAPI prompt for a logon, and DIALOG shows the message to the user instead
        /// of sending it silently.
        /// </summary>
        private const int MAPI_DIALOG = 0x00000008;

        /// <summary>
        /// Neither list is ever cleared, so a second SendMailPopup sends to the same recipients and
        /// files again.
        /// </summary>
        private readonly List<string> recipients = new List<string>();
        private readonly List<string> attachments = new List<string>();

        public void AddRecipientTo(string email)
        {
            recipients.Add(email);
        }

        public void AddAttachment(string path)
        {
            attachments.Add(path);
        }

        /// <summary>
        /// Returns MAPI's result code: 0 sent, 1 cancelled by the user, above 1 an error.
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            var message = new MapiMessage { subject = subject, noteText = body };
            // The SMTP: prefix gives the address type, and the bare address doubles as the display
            // name.
            IntPtr recipientArray = ToArray(recipients, address => new MapiRecipDesc { recipClass = MAPI_TO, name = address, address = "SMTP:" + address });
            // A position of -1 tells MAPI not to place the attachment inside the body text.
            IntPtr fileArray = ToArray(attachments, path => new MapiFileDesc { position = -1, path = path, name = System.IO.Path.GetFileName(path) });
            message.recipCount = recipients.Count;
            message.recips = recipientArray;
            message.fileCount = attachments.Count;
            message.files = fileArray;
            try
            {
                // MapiMessage is a class, so it is passed as a pointer; the zero session and
                // window handles let MAPI open its own session with no parent window.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                Free<MapiRecipDesc>(recipientArray, recipients.Count);
                Free<MapiFileDesc>(fileArray, attachments.Count);
            }
        }

        private static IntPtr ToArray<TItem, TStruct>(List<TItem> items, Func<TItem, TStruct> make)
        {
            // No items gives a null pointer, which pairs with a count of 0 in the message.
            if (items.Count == 0)
            {
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf(typeof(TStruct));
            IntPtr array = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                // false, because the fresh block holds no earlier structure to release.
                Marshal.StructureToPtr(make(items[i]), array + i * size, false);
            }
            return array;
        }

        private static void Free<TStruct>(IntPtr array, int count)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }

            int size = Marshal.SizeOf(typeof(TStruct));
            for (int i = 0; i < count; i++)
            {
                // DestroyStructure frees the ANSI strings that StructureToPtr allocated for each
                // element, before the block itself is freed.
                Marshal.DestroyStructure(array + i * size, typeof(TStruct));
            }
            Marshal.FreeHGlobal(array);
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Field order and ANSI strings must match the native layout exactly, since MAPI reads the
        /// structures by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
