// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Calls a handler with the key's name ("Space", "Escape") when one of the acceptable keys
    /// (all keys while none are set) goes up. MagiThreadHook's key-down hook, started after the base
    /// keyboard hook, is called first on a key-down; the base hook's message that follows is the
    /// same key-down, and a base message without one before it is the key-up.
    /// </summary>
    public class MagiKeyReact : IDisposable
    {
        private readonly Func<string, bool> handler;
        private readonly bool consumeKeys;
        private readonly MagiThreadHook hook;
        private readonly HashSet<Keys> keysDown = new HashSet<Keys>();
        private Keys? pendingDown;

        /// <summary>The keys passed on to the handler; null for all.</summary>
        public List<Keys> acceptableKeys { get; set; }

        private MagiKeyReact(Func<string, bool> handler, bool consumeKeys, MagiThreadHook hook)
        {
            this.handler = handler;
            this.consumeKeys = consumeKeys;
            this.hook = hook;
        }

        /// <summary>Starts the hook; with consumeKeys an acceptable key never reaches the host.</summary>
        public static MagiKeyReact start(KeyReactType type, Func<string, bool> handler, bool consumeKeys, MagiThreadHook hook)
        {
            var react = new MagiKeyReact(handler, consumeKeys, hook);
            hook.KeyPressDownMC += react.OnKeyDown;
            hook.KeyPress += react.OnKeyMessage;
            hook.Start();
            return react;
        }

        private bool IsAcceptable(Keys key) => acceptableKeys == null || acceptableKeys.Contains(key);

        private int OnKeyDown(object sender, KeyEventArgs e)
        {
            keysDown.Add(e.KeyCode);
            if (consumeKeys && IsAcceptable(e.KeyCode))
                return 1;
            // A key passed on reaches the base hook next, as the same key-down.
            pendingDown = e.KeyCode;
            return 0;
        }

        private void OnKeyMessage(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode;
            if (pendingDown == key)
            {
                pendingDown = null;
                return;
            }
            if (!keysDown.Remove(key) || !IsAcceptable(key))
                return;
            handler?.Invoke(key.ToString("G"));
        }

        public void Dispose()
        {
            hook.KeyPressDownMC -= OnKeyDown;
            hook.KeyPress -= OnKeyMessage;
        }
    }
}
