namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        /// <summary>An item of three texts (columns) and an id.</summary>
        public SimpleItemVM(string text1, string text2, string text3, long id) : this(text1, text2)
        {
            Text3 = text3;
            Id = id;
        }
    }
}
