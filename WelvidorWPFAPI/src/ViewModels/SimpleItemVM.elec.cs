namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        /// <summary>An item with four texts and an id.</summary>
        public SimpleItemVM(string text1, string text2, string text3, string text4, long id) : this(text1, text2)
        {
            Text3 = text3;
            Text4 = text4;
            Id = id;
        }
    }
}
