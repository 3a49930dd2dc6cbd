/*
 * Wraps a caller-supplied function that returns a value for an id and a property name, so callers
 * ask through ValueOf without knowing where values come from.
 */
namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using System;

    public class EcodialParameterValueRelay
    {
        private readonly Func<string/*ecId*/, string/*propName*/, string/*val*/> valueFunc;

        public EcodialParameterValueRelay(Func<string, string, string> valFunc)
        {
            if (valFunc == null)
            {
                throw new ArgumentNullException("valFunc");
            }

            this.valueFunc = valFunc;
        }

        /// <summary>
        /// Passes both arguments unchanged; the result and any null handling come entirely from the
        /// wrapped function.
        /// </summary>
        public string ValueOf(string id, string propName)
        {
            return this.valueFunc(id, propName);
        }
    }
}
