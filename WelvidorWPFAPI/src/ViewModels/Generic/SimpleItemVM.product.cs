using System.Globalization;

namespace Welvidor.WPFAPI.ViewModels.Generic
{
    public partial class SimpleItemVM<T>
    {
        /// <summary>
        /// A row of four texts: the code, then three texts (e.g. description, explanation and
        /// correction of a message), with its id and the object it shows.
        /// </summary>
        public SimpleItemVM(int code, string text2, string text3, string text4, long id, T attachment)
            : this(code.ToString(CultureInfo.InvariantCulture), text2, id, attachment)
        {
            Text3 = text3;
            Text4 = text4;
        }
    }
}
