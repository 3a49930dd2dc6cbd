/*
 * Sets the WinForms current cursor for the lifetime of a using block and restores the earlier one
 * on Dispose; CursorWait shows the wait cursor.
 */
using System;
using System.Windows.Forms;

namespace BelviLix.Plugins.Application.Cursor
{
    public class CursorWait : CursorStyle
    {
        public CursorWait() : base(Cursors.WaitCursor)
        {
        }
    }

    public class CursorStyle : IDisposable
    {
        /// <summary>
        /// This initializer runs before the constructor body, so it captures the cursor from before
        /// the swap.
        /// </summary>
        System.Windows.Forms.Cursor saved = System.Windows.Forms.Cursor.Current;

        public CursorStyle(System.Windows.Forms.Cursor newCursor)
        {
            System.Windows.Forms.Cursor.Current = newCursor;
        }

        public void Dispose()
        {
            System.Windows.Forms.Cursor.Current = saved;
        }
    }
}
