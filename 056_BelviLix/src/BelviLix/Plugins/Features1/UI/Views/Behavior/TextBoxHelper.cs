/*
 * Provides attached properties that filter what a TextBox accepts by handling PreviewTextInput.
 * Setting a property to true subscribes a handler and setting it to false removes it. Marking the
 * event handled discards the typed text. IsOnlyNumber allows input only while the whole resulting
 * text is digits. LimitByRegex and IsLimitSpecialChar share one callback and one handler that
 * reject input made up only of the listed special characters.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
    public class TextBoxHelper : DependencyObject
    {
        private static string value;
        public static bool GetLimitByRegex(DependencyObject obj)
        {
            return (bool)obj.GetValue(LimitByRegexProperty);
        }

        public static void SetLimitByRegex(DependencyObject obj, bool value)
        {
            obj.SetValue(LimitByRegexProperty, value);
        }

        // Using a DependencyProperty as the backing store for LimitByRegex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LimitByRegexProperty =
            DependencyProperty.RegisterAttached("LimitByRegex", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, new PropertyChangedCallback(IsLimitByRegexChange)));

        public static bool GetIsOnlyNumber(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOnlyNumberProperty);
        }

        public static void SetIsOnlyNumber(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOnlyNumberProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsOnlyNumber.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsOnlyNumberProperty =
            DependencyProperty.RegisterAttached("IsOnlyNumber", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnIsOnlyNumberChange)));

        public static bool GetIsLimitSpecialChar(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLimitSpecialCharProperty);
        }

        public static void SetIsLimitSpecialChar(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLimitSpecialCharProperty, value);
        }

        public static readonly DependencyProperty IsLimitSpecialCharProperty =
           DependencyProperty.RegisterAttached("IsLimitSpecialChar", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, new PropertyChangedCallback(IsLimitByRegexChange)));


        private static void OnIsOnlyNumberChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox txt = d as TextBox;
            if ((bool)e.NewValue == true)
            {
                txt.PreviewTextInput += text_PreviewTextInput;
            }
            else
            {
                txt.PreviewTextInput -= text_PreviewTextInput;
            }
        }

        private static void IsLimitByRegexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox txt = d as TextBox;
            value= txt.Text;
            if ((bool)e.NewValue == true)
            {
                txt.PreviewTextInput += IsLimitByRegex_PreviewTextInput;
            }
            else
            {
                txt.PreviewTextInput -= IsLimitByRegex_PreviewTextInput;
            }
        }

        private static void IsLimitByRegex_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = LimitSpecialCharacter(e.Text);
        }
        private static void text_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The typed text is appended to the end of the current text regardless of caret
            // position, which gives the same all-digits result. For example, "12" plus "a" gives
            // "12a", which fails, so the key is dropped.
            e.Handled =ViewScaleLimit(((TextBox)sender).Text+e.Text);
        }

        private static bool IsNotNumber(string content)
        {
            Regex regex = new Regex("[^0-9]");
            return regex.IsMatch(content);
        }
        private static bool ViewScaleLimit(string content)
        {
            Regex regex = new Regex("^\\d+$");
            return !regex.IsMatch(content);
        }

        /// <summary>
        /// The pattern matches any run of characters outside the backslash, colon, braces,
        /// brackets, pipe, semicolon, angle brackets, question mark, tilde and backtick. Input is
        /// rejected only when no such character is present: ":" is rejected and "a" is accepted.
        /// </summary>
        private static bool LimitSpecialCharacter(string content)
        {
            Regex regex = new Regex("[^\\\\:{}\\[\\]|;<>?~\\`]+");
            bool x = regex.IsMatch(content);
            return !x;
        }
    }
}
