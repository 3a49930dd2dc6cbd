/*
 * A grid column view model carrying a space column type. The single-source constructor sets the
 * type to none, while the two-source constructor takes it from the caller.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class SpaceGridColumnVM : CRevGridColumnVM
    {
        public SpaceGridColumnVM(string header, string source)
            : base(header, source)
        {
            ColType = SpaceColumnType.eColNone;
        }

        public SpaceGridColumnVM(string header, string src1, string src2, SpaceColumnType ct) 
            : base(header, src1, src2)
        {
            ColType = ct;
        }

        public SpaceColumnType ColType { get; set; }
    }
}
