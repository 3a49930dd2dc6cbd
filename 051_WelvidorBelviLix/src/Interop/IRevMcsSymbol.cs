// BelviLix element and calculation layer (Welvidor.BelviLix): a symbol the user chooses, places and that is remembered on the family it was placed from.
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public interface IRevMcsSymbol
    {
        bool selectSymbol(IntPtr owner);

        FamilySymbol createSymbol();

        IList<Element> installSymbol(FamilySymbol symbol);

        Image getPreviewImg(int width, int height);

        void saveSymbol(Family family);

        string readSymbolId(Family family);

        bool readSymbol(Family family);
    }
}
