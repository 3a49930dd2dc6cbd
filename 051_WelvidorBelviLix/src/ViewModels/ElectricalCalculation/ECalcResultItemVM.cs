/*
 * Presents one Ecodial calculation result as a list item. The first constructor copies the
 * message's criticality, type, component and text into bindable properties, tracks the in-use
 * state sent through the messenger, and wires a show command. The second constructor builds a
 * plain item from three strings, and its command can never run. PanelName and Circuit are worked
 * out on each read from the attached network element. The show command is enabled only while the
 * item is in use and has a panel name, and running it sends the item itself through the messenger.
 */
using System;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    class ECalcResultItemVM : SimpleItemVM<EcodialResultMessage>, IMessageTarget
    {
        public ECalcResultItemVM(EcodialResultMessage attachment) : base(attachment)
        {
            Text1 = attachment.CriticalityStr;
            Text2 = attachment.Type;
            // Role keeps the numeric value of the criticality enum, while Text1 keeps its display
            // string.
            Role = (int)attachment.Criticality;
            Component = attachment.ComponentName;
            ComponentType = attachment.ComponentType;
            Message = attachment.Message;
            ResultItemShowCommand = new RelayCommand(ExecuteShowResultCommand, CanExecuteShowResultCommand);
            // The handler copies InUseState into InUse, which CanExecuteShowResultCommand checks
            // before allowing the show command.
            Messenger.Default.Register<InUseStateMessage<ECalcResultItemVM>>(this, (message) => InUse = message.InUseState);
        }
        
        public ECalcResultItemVM(string criticalityStr, string component, string message)
        {
            Text1 = criticalityStr;
            Component = component;
            Message = message;
            // The can-execute delegate always returns false, so an item built this way is
            // display-only.
            ResultItemShowCommand = new RelayCommand((object p) => { }, (object p) => { return false; });
        }

        public String Criticality { get { return Text1; } }
        public String Type { get { return Text2; } }
        public String Component { get { return PropertyValue(() => Component); } private set { SetPropertyValue(() => Component, value); } }
        public String ComponentType { get { return PropertyValue(() => ComponentType); } private set { SetPropertyValue(() => ComponentType, value); } }
        public Boolean HasPanel { get { return !String.IsNullOrEmpty(PanelName); } }
        public String Message { get { return PropertyValue(()=>Message); } private set { SetPropertyValue(()=> Message, value); } }

        public String PanelName
        {
            get
            {
                // A null Attachment or a result that is not element-based gives an empty name, and
                // then HasPanel is false.
                if (Attachment?.IsElementBased ?? false)
                {
                    var element = Attachment.FetchNetworkElement();
                    // A panel element reports its own name, and any other element reports its
                    // owner's name; a missing element gives an empty string.
                    return element != null ? (element.IsPanel ? element.Name : element.OwnerName) : string.Empty;
                }
                return String.Empty;

            }
        }
        public String Circuit
        {
            get
            {
                if (Attachment?.IsElementBased ?? false)
                    return Attachment.FetchNetworkElement()?.CircuitNumber ?? String.Empty;
                return String.Empty;
            }
        }

        
        public RelayCommand ResultItemShowCommand { get; set; }

        private bool CanExecuteShowResultCommand(object param)
        {
            if (!InUse)
                return false;
            return HasPanel;
        }

        private void ExecuteShowResultCommand(object param)
        {
            // The item is both sender and content, so receivers get the exact item whose command
            // ran.
            Messenger.Default.Send(new GenericMessage<ECalcResultItemVM>(this, this));
        }

    }
}
