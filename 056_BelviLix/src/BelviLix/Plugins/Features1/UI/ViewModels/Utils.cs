/*
 * Extension method that runs an action on each item of an ObservableCollection, and does nothing
 * for a null collection or action.
 */
using System;
using System.Collections.ObjectModel;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public static class Utils
    {
        public static void ForEach<T>(this ObservableCollection<T> datas, Action<T> action )
        {
            if (datas == null)
            {
                return;
            }
            // If the action adds or removes items, the enumerator throws.
            foreach (var data in datas)
            {
                action?.Invoke( data );
            }
        }
    }
}
