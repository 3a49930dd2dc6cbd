using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// A connection node of the project in the node list (name in Text1), with the result of the
    /// last action on it.
    /// </summary>
    internal class ElecConnNodeVM : SimpleItemVM<ElecConnNode>
    {
        public ElecConnNodeVM(ElecConnNode node) : base(node.Name, node)
        {
        }

        public CRevResultMessage Result
        {
            get => PropertyValue(() => Result);
            set => SetPropertyValue(() => Result, value);
        }
    }
}
