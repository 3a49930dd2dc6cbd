/*
 * Defines a protection component with the fixed code "QA" and one string property,
 * ComponentChoice, shown with the Data flag under the shared EC.CMP.ATT.ComponentChangeChoice id;
 * its field starts empty.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetInhibit : ProtectionComponent
    {
        public override string Code 
        {
            get { return "QA"; }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Data), ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string ComponentChoice
        {
            get
            {
                return _componentChoice;
            }
            set
            {
                _componentChoice = value;
            }
        }

        private string _componentChoice = "";

    }
}
