using System;
using System.Windows.Forms;

namespace MediumT
{
    /// <summary>
    /// A hidden native window whose handle a global hot key is registered against.
    /// </summary>
    public class HotkeyHelperWindow : NativeWindow
    {
        private const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// Raised when the window receives WM_HOTKEY.
        /// </summary>
        public event EventHandler HotkeyPressed;

        public HotkeyHelperWindow()
        {
            this.CreateHandle(new CreateParams());
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HOTKEY && this.HotkeyPressed != null)
            {
                this.HotkeyPressed(this, EventArgs.Empty);
            }

            base.WndProc(ref m);
        }
    }
}
