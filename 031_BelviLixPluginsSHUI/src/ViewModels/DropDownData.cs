/*
 * Two plain holders, each pairing display text with either a string or an integer value for list
 * items.
 */
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class DropDownDataStr
    {
        //Display name
        public string ShowName { get; set; }

        //Value
        public string StrValue { get; set; }
    }

    internal class DropDownDataInt
    {
        //Display name
        public string ShowName { get; set; }

        //Value
        public int IntValue { get; set; }
    }
}
