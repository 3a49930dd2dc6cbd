/*
 * Carries a selected parameter and its group from a network item view model to the receiver named
 * in the comment below, which can fill in SourceValueIdentifier.
 */
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.ViewModels.ElectricalCalculation;
using Welvidor.WPFAPI.Message;
using System;

namespace Welvidor.BelviLix.Features.Electrical.Utils
{
    // internal message to receive selected data overriden value in ECalcDataOverrideItemVm
    internal class PendingDataOverrideMessage : MessageBase
    {
        /// <summary>
        /// The network item is handed to the base as the message sender, and the identifier starts
        /// empty.
        /// </summary>
        public PendingDataOverrideMessage(ECalcNetworkItemVM networkItemVm, EcodialParameter p, EcodialParameterGroup pg)
            : base(networkItemVm)
        {
            SourceParameter = p;
            ParameterGroup = pg;
            SourceValueIdentifier = String.Empty;
        }

        /// <summary>
        /// Casts Sender with as, so it gives null when the sender is not a network item view model.
        /// </summary>
        public ECalcNetworkItemVM NetworkItemVm => Sender as ECalcNetworkItemVM;
        /// <summary>
        /// Settable by the receiver, unlike the parameter and group.
        /// </summary>
        public String SourceValueIdentifier { get; set; }

        public EcodialParameter SourceParameter { get; private set; }
        public EcodialParameterGroup ParameterGroup { get; private set; }
    }
}
