using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Base for dialogs with a search box whose placeholder text is taken from the box's own first
    /// text change; one placeholder is shared by every box using these handlers.
    /// </summary>
    public class CRevFilterableWindow : WindowBase
    {
        private string defaultSrchText;


        /// <summary>
        /// This method contains the handler of TextBox text changed. It updates the style according to the text in TextBox.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        protected void OnFilterTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox SearchTextBox = sender as TextBox;

            // The first text change records the placeholder, so the box must start out holding it;
            // later changes never replace it.
            if (this.defaultSrchText == null)
            {
                this.defaultSrchText = SearchTextBox.Text;
            }

            // Any text differing from the placeholder, including an empty box while focused, gets
            // the active style.
            if (SearchTextBox.Text != this.defaultSrchText)
            {
                SearchTextBox.Style = this.Resources["activeSearchBox"] as Style;
            }
            else
            {
                SearchTextBox.Style = this.Resources["inactiveSearchBox"] as Style;
            }
        }


        /// <summary>
        /// This method contains the handler of TextBox losing focus. It updates the text accordingly.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        protected void OnFilterTextBoxLostFocus(object sender, RoutedEventArgs e)
        {

            TextBox SearchTextBox = sender as TextBox;

            // Only a fully empty box gets the placeholder back; whitespace is kept as a filter.
            if (SearchTextBox.Text.Length == 0)
            {
                SearchTextBox.Text = this.defaultSrchText;
            }

        }


        /// <summary>
        /// This method contains the handler of TextBox getting focused. If the text in TextBox is search filter text then empty it so user can enter his filter.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        protected void OnFilterTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox SearchTextBox = sender as TextBox;

            if (SearchTextBox.Text == this.defaultSrchText)
            {
                SearchTextBox.Text = string.Empty;
            }
        }
    }
}
