/*
 * Holds three settable values passed in together at construction: a create-new flag, an integer
 * system classification and a node template view model.
 */
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Electrical
{
    class ElecConnNodeSelectionAction
    {
        public ElecConnNodeSelectionAction(bool createNew, int systemClassification, ElecConnNodeTemplateVM nodeVM)
        {
            CreateNew = createNew;
            SystemClassification = systemClassification;
            NodeVM = nodeVM;
        }

        public bool CreateNew { get; set; }
        public int SystemClassification { get; set; }
        public ElecConnNodeTemplateVM NodeVM { get; set; }
    }
}
