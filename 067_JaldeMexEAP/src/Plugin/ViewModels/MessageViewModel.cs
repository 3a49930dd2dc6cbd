/*
 * Holds a message's type and text for a view to bind to, plus OK and Cancel commands that are
 * created once and exposed read-only.
 */
using JaldeMex.EAP.Plugin.Views;
using System.Windows.Input;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class MessageViewModel:BaseViewModel
    {
        private MessageType _messageType;
        private string _message;
        /// <summary>
        /// Readonly and set only in the constructor, so bindings keep the same command instances
        /// for the object's lifetime.
        /// </summary>
        private readonly ICommand _okCommand;
        private readonly ICommand _cancelCommand;

        public MessageType MessageType
        {
            get
            {
                return _messageType;
            }
            set
            {
                // The property name is passed as a literal string, so it must be updated if the
                // property is renamed.
                SetProperty(ref _messageType, value, "MessageType");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value, "Message");
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        public MessageViewModel()
        {
            // Both commands are typed on BaseView, so their handlers receive the command parameter
            // as a BaseView.
            _okCommand = new DelegateCommand<BaseView>(ExecuteOkCommand);
            _cancelCommand = new DelegateCommand<BaseView>(ExecuteCancelCommand);
        }

        private void ExecuteCancelCommand(BaseView obj)
        {
        }

        private void ExecuteOkCommand(BaseView obj)
        {
        }
    }
}
