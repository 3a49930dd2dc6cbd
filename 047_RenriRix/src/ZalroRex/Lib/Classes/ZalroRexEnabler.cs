using System;

using Microsoft.Win32;

namespace ZalroRex.Lib.Classes
{
    /// <summary>
    /// Represents a mechanism to indicate to what extent ZalroRex is enabled or disabled.
    /// </summary>
    public abstract class ZalroRexEnabler
    {
        /// <summary>
        /// Checks to what extent ZalroRex is enabled.
        /// </summary>
        /// <returns>A value indicating to what extent ZalroRex is enabled.</returns>
        public abstract bool IsEnabled();

        /// <summary>
        /// Creates a <see cref="ZalroRexEnabler"/> instance based on a boolean value.
        /// </summary>
        /// <param name="b">The boolean value to use to indicate ZalroRex activity.</param><returns>An instance of <see cref="ZalroRexEnabler"/> that was created based on a boolean value.</returns>
        public static ZalroRexEnabler FromBoolean(bool b)
        {
            return new ZalroRexEnablerBoolean(b);
        }

        /// <summary>
        /// Creates a <see cref="ZalroRexEnabler"/> instance based on a function.
        /// </summary>
        /// <param name="b">The function to use to query ZalroRex's status.</param><returns>An instance of <see cref="ZalroRexEnabler"/> that was created based on a function.</returns><exception cref="T:System.ArgumentNullException">The received value is null.</exception>
        public static ZalroRexEnabler FromFunction(Func<bool> b)
        {
            return new ZalroRexEnablerFunction(b);
        }

        /// <summary>
        /// Creates a <see cref="ZalroRexEnabler"/> instance that entails a key and value stored in the Windows Registry that indicates whether ZalroRex is enabled or disabled.
        ///             If the key or value don't exist in the Registry, ZalroRex is presumed to be disabled.
        /// </summary>
        /// <returns>An instance of <see cref="ZalroRexEnabler"/> that entails a key and value stored in the Windows Registry.</returns>
        /// <param name="keyName">The key name to store the value in.</param><param name="valueName">The value name to store the value in.</param>
        public static ZalroRexEnabler FromRegistry(string keyName, string valueName)
        {
            return FromRegistry(keyName, valueName, false);
        }

        /// <summary>
        /// Creates a <see cref="ZalroRexEnabler"/> instance that entails a key and value stored in the Windows Registry that indicates whether ZalroRex is enabled or disabled.
        ///             If the key or value don't exist in the Registry, ZalroRex is presumed to be disabled unless <paramref name="defaultToValue"/> is set to 'true'.
        /// </summary>
        /// <returns>An instance of <see cref="ZalroRexEnabler"/> that entails a key and value stored in the Windows Registry.</returns>
        /// <param name="keyName">The key name to store the value in.</param><param name="valueName">The value name to store the value in.</param><param name="defaultToValue">indicates to what value to default to in case the key or value don't exist.</param>
        public static ZalroRexEnabler FromRegistry(string keyName, string valueName, bool defaultToValue)
        {
            return new ZalroRexEnablerRegistry(keyName, valueName, defaultToValue);
        }
    }

    /// <summary>
    /// Always reports enabled.
    /// </summary>
    internal class ZalroRexEnablerAlwaysOn : ZalroRexEnablerBoolean
    {
        public ZalroRexEnablerAlwaysOn() : base(true)
        {

        }
    }

    /// <summary>
    /// Enabled can be changed after creation, and IsEnabled reflects the change straight away.
    /// </summary>
    internal class ZalroRexEnablerBoolean : ZalroRexEnabler
    {
        public bool Enabled { get; set; }

        public ZalroRexEnablerBoolean(bool b)
        {
            this.Enabled = b;
        }

        public override bool IsEnabled()
        {
            return this.Enabled;
        }
    }

    /// <summary>
    /// The function runs on each IsEnabled call, so the answer can change between calls.
    /// </summary>
    internal class ZalroRexEnablerFunction : ZalroRexEnabler
    {
        public Func<bool> EnabledFunction { get; set; }

        public ZalroRexEnablerFunction(Func<bool> f)
        {
            if (f == null)
                throw new ArgumentNullException(nameof(f));
            this.EnabledFunction = f;
        }

        public override bool IsEnabled()
        {
            // Exceptions from the function reach the caller.
            return this.EnabledFunction.Invoke();
        }
    }

    /// <summary>
    /// Reads the flag from the registry on every call, so a change takes effect without a restart.
    /// </summary>
    internal class ZalroRexEnablerRegistry : ZalroRexEnabler
    {
        private readonly string _keyName;
        private readonly string _valueName;
        private bool _default;

        internal ZalroRexEnablerRegistry(string keyName, string valueName, bool defaultIfKeyDoesNotExist = false)
        {
            this._keyName = keyName;
            this._valueName = valueName;
            this._default = defaultIfKeyDoesNotExist;
        }

        public override bool IsEnabled()
        {
            try
            {
                // Registry.GetValue needs the full key path starting with a root hive name.
                object o = Registry.GetValue(this._keyName, this._valueName, null);
                if (o == null)
                    return this._default;
                // For binary values only the first byte counts: {0x01, 0x00} is enabled and an
                // empty array is disabled.
                if (o is byte[])
                {
                    byte[] numArray = o as byte[];
                    return numArray.Length != 0 && numArray[0] > 0;
                }
                // Strings such as "1" convert to numbers; text that cannot convert throws and
                // falls back to the default.
                return Convert.ToInt32(o) > 0;
            }
            catch (Exception)
            {
                // Any failure, including denied access, gives the configured default.
                return this._default;
            }
        }
    }
}
