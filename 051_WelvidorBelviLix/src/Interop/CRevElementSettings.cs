// BelviLix element and calculation layer (Welvidor.BelviLix): named settings kept on an element (or a data storage), as texts in the element's extensible storage.
using System;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevElementSettings
    {
        private readonly Element m_element;

        private ElementSettings m_settings;

        public CRevElementSettings(Element element)
        {
            m_element = element;
            m_settings = new ElementSettings(element, schema);
        }

        /// <summary>The element settings' schema, the one every part keeps element settings in.</summary>
        public static Guid schemaId() => CSchemaFactory.SchemaId_ElementSettings;

        private static Schema schema => CSchemaFactory.GetSchema(schemaId());

        /// <summary>The setting's text, or null when it is not set.</summary>
        public string value(string name) => m_settings.GetValue(name);

        public void setValue(string name, string text) => m_settings.SetValue(name, text);

        public void setValue(string name, double number) => m_settings.SetValue(name, number.ToString("R", CultureInfo.InvariantCulture));

        public void setValue(string name, int number) => m_settings.SetValue(name, number.ToString(CultureInfo.InvariantCulture));

        public void setValue(string name, bool flag) => m_settings.SetValue(name, flag ? "1" : "0");

        public bool tryGetValue(string name, ref string text)
        {
            var v = value(name);
            if (v == null) return false;
            text = v;
            return true;
        }

        public bool tryGetValue(string name, ref double number)
            => double.TryParse(value(name), NumberStyles.Float, CultureInfo.InvariantCulture, out number);

        public bool tryGetValue(string name, ref int number)
            => int.TryParse(value(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);

        public bool tryGetValue(string name, ref bool flag)
        {
            var v = value(name);
            if (v == null) return false;
            flag = v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
            return true;
        }

        /// <summary>Reads the settings from the element again.</summary>
        public void load() => m_settings = new ElementSettings(m_element, schema);

        /// <summary>Writes the settings to the element, inside the transaction already open.</summary>
        public void saveWithoutCommit() => m_settings.SaveSettings();

        /// <summary>Writes the settings to the element in a transaction of its own.</summary>
        public void save(string transactionName)
        {
            using (var transaction = new Transaction(m_element.Document, transactionName))
            {
                transaction.Start();
                m_settings.SaveSettings();
                transaction.Commit();
            }
        }
    }
}
