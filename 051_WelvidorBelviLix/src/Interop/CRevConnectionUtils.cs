// BelviLix element and calculation layer (Welvidor.BelviLix): the connection tools' helpers: their settings kept in the document, and the curve a fitting is joined to.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public static class CRevConnectionUtils
    {
        private const string SettingsName = "ConnectionToolSettings";

        /// <summary>The settings kept in the named data storage of the document, or null when there are none.</summary>
        public static ConnectionToolSettings readConnectionToolSettings(Document document, string storageName)
        {
            var storage = document.DataStorageByName(storageName);
            var xml = storage == null ? null : new CRevElementSettings(storage).value(SettingsName);
            return string.IsNullOrEmpty(xml) ? null : SerializeXmlBase.FromXmlString<ConnectionToolSettings>(xml);
        }

        /// <summary>Keeps the settings in the named data storage of the document: in the open transaction, else in one of its own.</summary>
        public static void saveConnectionToolSettings(Document document, string storageName, ConnectionToolSettings settings)
        {
            if (document.IsModifiable)
            {
                save(document, storageName, settings);
                return;
            }
            using (var transaction = new Transaction(document, storageName))
            {
                transaction.Start();
                save(document, storageName, settings);
                transaction.Commit();
            }
        }

        private static void save(Document document, string storageName, ConnectionToolSettings settings)
        {
            var storage = document.DataStorageByName(storageName) ?? DataStorageNames.Create(document, storageName);
            settings.SaveToString(out var xml);
            var values = new CRevElementSettings(storage);
            values.setValue(SettingsName, xml);
            values.saveWithoutCommit();
        }

        /// <summary>The first curve joined to the fitting, or null.</summary>
        public static CRevCurveElement fittingNeighbourCurve(CRevDetailedElement fitting)
        {
            foreach (var c in fitting.endConnectors)
            {
                var curve = CRevCurveElement.neighbourCurve(c);
                if (curve != null) return curve;
            }
            return null;
        }
    }
}
