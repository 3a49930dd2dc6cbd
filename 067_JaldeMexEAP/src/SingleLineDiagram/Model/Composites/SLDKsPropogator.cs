/*
 * Maps a count of loads to a simultaneity factor (ks) string and stores it on the wrapped
 * component, which must implement ISLDKsPropogator for PropogateKS to succeed.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Responsible for Propogating Simutanious user factor/ks in an SLD Diagram.
    /// </summary>
    internal class SLDKsPropogator
    {
        private readonly SLDComponent comp = null;
        public SLDKsPropogator(SLDComponent comp)
        {
            this.comp = comp;
        }
        /// <summary>
        /// Returns the same string it stores, so callers can show the value without reading it
        /// back.
        /// </summary>
        public string PropogateKS(Database db, int noLoads)
        {
            string updatedKs = string.Empty;
            updatedKs = GetbusbarKs(noLoads);
            ((ISLDKsPropogator)this.comp).UpdateBusbarKS(db, updatedKs);
            return updatedKs;
        }

        /// <summary>
        /// Bands are: 1 load gives 1, 2–3 give 0.9, 4–5 give 0.8, 6–9 give 0.7; anything else,
        /// including 10 or more, 0 or a negative count, gives 0.6. For example, 7 loads give 0.7.
        /// </summary>
        public string GetbusbarKs(int noLoads)
        {
            if (noLoads == 1)
            {
                return "1";
            }
            else if (noLoads > 1 && noLoads < 4)
            {
                return "0.9";
            }
            else if (noLoads > 3 && noLoads < 6)
            {
                return "0.8";
            }
            else if (noLoads > 5 && noLoads < 10)
            {
                return "0.7";
            }
            else
            {
                return "0.6";
            }
        }
    }
}
