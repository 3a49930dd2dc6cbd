/*
 * Holds one checkbox entry as a value string, a display name and a checked flag, all three set by
 * the constructor.
 */
namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    public class CheckBoxItem
    {
        public CheckBoxItem(string strValue, string strName, bool isChecked)
        {
            CheckValue = strValue;
            CheckName = strName;
            IsChecked = isChecked; 
        }
        public string CheckValue { get; set; }
        public string CheckName { get; set; }
        public bool IsChecked { get; set; }
    }
}
