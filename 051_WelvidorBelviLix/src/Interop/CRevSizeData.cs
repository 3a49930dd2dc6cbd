// BelviLix element and calculation layer (Welvidor.BelviLix): the sizes of a product family: its types, the one in use and
// the main dimension of the placed instance.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevSizeData : IRevSizeData
    {
        private readonly FamilySymbol m_symbol;

        private readonly Element m_instance;

        public CRevSizeData(FamilySymbol symbol, Element instance)
        {
            m_symbol = symbol;
            m_instance = instance;
        }

        public IRevProduct activeVariant => CRevProduct.create(m_symbol);

        public bool isDimensionDriven => CRevProduct.create(m_symbol)?.isDimensionDrivenComponent ?? false;

        public int activeSize
        {
            get
            {
                if (m_instance == null)
                    return 0;
                var element = new CRevDetailedElement(m_instance);
                double size = element.Shape == ConnectorProfileType.Round ? element.DiameterMM : element.WidthMM;
                return (int)Math.Round(size);
            }
        }
    }
}
