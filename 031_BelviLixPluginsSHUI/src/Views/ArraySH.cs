// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets.
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class ArraySH : Window
    {
        public ArraySH()
        {
            Title = "ArraySH";
        }
    }
}
