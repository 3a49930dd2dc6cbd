using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Tool bar shown in a modeless tool window: a title, the name of the template that lays it
    /// out, its buttons and a close button. It remembers the id of the last button pressed.
    /// </summary>
    public partial class CRevToolBarVM : ModelessWindowVM
    {
        private int selectedButtonId = -1;

        public CRevToolBarVM(string title, string templateName)
        {
            Title = title;
            TemplateName = templateName;
            Buttons = new ObservableCollection<CRevToolBarButtonVM>();
        }

        public string TemplateName
        {
            get { return PropertyValue(() => TemplateName); }
            set { SetPropertyValue(() => TemplateName, value); }
        }

        public ObservableCollection<CRevToolBarButtonVM> Buttons { get; private set; }

        public CRevToolBarButtonVM CloseButton
        {
            get { return PropertyValue(() => CloseButton); }
            set { SetPropertyValue(() => CloseButton, Track(value)); }
        }

        public void AddButton(CRevToolBarButtonVM button)
        {
            Buttons.Add(Track(button));
        }

        /// <summary>
        /// The button with the given id, the close button included; null when there is none.
        /// </summary>
        public CRevToolBarButtonVM ButtonById(int id)
        {
            if (CloseButton != null && CloseButton.Id == id)
                return CloseButton;
            return Buttons.FirstOrDefault(b => b.Id == id);
        }

        /// <summary>
        /// The id of the last button pressed, -1 while none was.
        /// </summary>
        public int SelectedButtonId()
        {
            return selectedButtonId;
        }

        // The button's own command still runs; the tool bar notes the id first.
        private CRevToolBarButtonVM Track(CRevToolBarButtonVM button)
        {
            if (button != null)
            {
                ICommand command = button.Cmd;
                button.Cmd = new RelayCommand(p =>
                {
                    selectedButtonId = button.Id;
                    command?.Execute(p);
                }, p => command == null || command.CanExecute(p));
            }
            return button;
        }
    }
}
