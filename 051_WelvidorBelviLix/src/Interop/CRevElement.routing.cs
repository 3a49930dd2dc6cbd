// BelviLix element and calculation layer (Welvidor.BelviLix): the element's geometry and discipline, for the routing tool and the element selector.
using MagiQpdSrv;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>The element's geometry as placed in the model.</summary>
        public CRevElementGeometry geometry => new CRevElementGeometry(element, false);

        /// <summary>The discipline (a MagiQpdSrv.disciplineId) the element belongs to: duct or pipe, else undefined.</summary>
        public int defaultDisciplineInt()
            => (int)(isDuctPart() ? disciplineId.DTDUCT : isPipePart() ? disciplineId.DTPIPE : disciplineId.DTUNDEFINED);
    }
}
