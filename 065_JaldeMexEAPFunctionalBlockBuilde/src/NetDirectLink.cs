/*
 * Minimal wiring component. Its Code is WD, shared with NetBts, and it adds one ComponentChoice
 * string with Data display and the same ConfigXmlID that NetBts uses.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetDirectLink : WiringComponent
    {
        /// <summary>
        /// 类型
        /// </summary>
        public override string Code
        {
            get
            {
                return "WD";
            }
        }

        /// <summary>
        /// Defaults to the empty string; the setter stores any value, null included.
        /// </summary>
        private string _componentChoice = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data,
            ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice"
            )]
        public string ComponentChoice
        {
            get { return this._componentChoice; }
            set { this._componentChoice = value; }
        }
    }
}
