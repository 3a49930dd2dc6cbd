/*
 * Intercepts Windows Forms messages before they are dispatched and hands selected mouse messages
 * (left and right button down and up, and the wheel) to whoever subscribed to the matching event.
 * A handler's return value decides the message's fate: true swallows it, false lets it through.
 * Routing goes through a dictionary that copies the event delegates at the moment it is built. It
 * is built lazily on the first message, so handlers subscribed after that are not seen until
 * UpdateMap runs again.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork
{
    public class EventMessageFilter : IMessageFilter
    {

        private const int WH_MOUSE_LL = 14;
        private const int WH_KEYBOARD_LL = 13;
        private const int WH_MOUSE = 7;
        private const int WH_KEYBOARD = 2;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_MBUTTONUP = 0x208;
        private const int WM_LBUTTONDBLCLK = 0x203;
        private const int WM_RBUTTONDBLCLK = 0x206;
        private const int WM_MBUTTONDBLCLK = 0x209;
        private const int WM_MOUSEWHEEL = 0x20A;


        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        private const byte VK_SHIFT = 0x10;
        private const byte VK_CAPITAL = 0x14;
        private const byte VK_NUMLOCK = 0x90;

        public event EventMessageFilterDelegate OnLeftButtonDown = null;
        public event EventMessageFilterDelegate OnLeftButtonUp = null;
        public event EventMessageFilterDelegate OnRightButtonDown = null;
        public event EventMessageFilterDelegate OnRightButtonUp = null;
        public event EventMessageFilterDelegate OnMouseWheel = null;
        /// <summary>
        /// Maps a message id to a snapshot of its event's delegate; stays null until the first
        /// message or an explicit UpdateMap call.
        /// </summary>
        Dictionary<int, EventMessageFilterDelegate> map = null;
        public EventMessageFilter()
        {
            
        }
        /// <summary>
        /// Rebuilds the snapshot; an event with no subscriber is stored as a null entry, not left
        /// out.
        /// </summary>
        public void UpdateMap()
        {
            map = new Dictionary<int, EventMessageFilterDelegate>();
            map.Add(WM_LBUTTONDOWN, OnLeftButtonDown);
            map.Add(WM_LBUTTONUP, OnLeftButtonUp);
            map.Add(WM_RBUTTONDOWN, OnRightButtonDown);
            map.Add(WM_RBUTTONUP, OnRightButtonUp);
            map.Add(WM_MOUSEWHEEL, OnMouseWheel);
        }
        /// <summary>
        /// Returning true stops the message from reaching its window. Unmapped messages, and mapped
        /// ones whose event has no handler, always return false.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if(map == null)
            {
                UpdateMap();
            }
            if (map.ContainsKey(m.Msg))
            {
                EventMessageFilterDelegate del = map[m.Msg];
                if(del != null)
                {
                    return del.Invoke(m);
                }
                return false;
            }
            return false;
        }
    }
}
