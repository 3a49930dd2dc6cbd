/*
 * Reads and writes four values on a Revit element's extensible storage entry, which is built from
 * the shared element-settings schema. They record a node element id, a linked element id, the id
 * of that element's document and a connector number. Every value is kept as text through the base
 * GetValue and SetValue, and the connector number is converted between int and string.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Data
{
    public class ElecConnNodeSettings : ElementSettings
    {
        public ElecConnNodeSettings(Autodesk.Revit.DB.Element family)
            : base(family, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings))
        { }

        public string LinkedElementDocumentId
        {
            get { return GetValue("LinkedElementDocumentId"); }
            set { SetValue("LinkedElementDocumentId", value); }
        }

        public string NodeElementId
        {
            get { return GetValue("NodeElementId"); }
            set { SetValue("NodeElementId", value); }
        }

        public string LinkedElementId
        {
            get { return GetValue("LinkedElementId"); }
            set { SetValue("LinkedElementId", value); }
        }

        public int LinkedConnectorId
        {
            get
            {
                // int.TryParse returns false for null, empty or non-numeric text. For example,
                // "12" gives 12, while "abc" or a missing value gives 0.
                string idStr = GetValue("LinkedConnectorId");
                int id = 0;
                if (int.TryParse(idStr, out id))
                {
                    return id;
                }
                return 0;
            }
            set
            {
                // Written as plain decimal text, so 12 is stored as "12" and reads back through
                // the getter as 12.
                string idStr = System.Convert.ToString(value);
                SetValue("LinkedConnectorId", idStr);
            }
        }
    }
}
