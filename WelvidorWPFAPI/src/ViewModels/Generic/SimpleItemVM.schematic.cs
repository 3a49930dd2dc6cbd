namespace Welvidor.WPFAPI.ViewModels.Generic
{
    /// <summary>List items of three or four texts (columns), an id and the object they show.</summary>
    public partial class SimpleItemVM<T>
    {
        public SimpleItemVM(string text1, string text2, string text3, long id, T attachment) : this(text1, text2, id, attachment)
        {
            Text3 = text3;
        }

        public SimpleItemVM(string text1, string text2, string text3, string text4, long id, T attachment) : this(text1, text2, text3, id, attachment)
        {
            Text4 = text4;
        }
    }
}
