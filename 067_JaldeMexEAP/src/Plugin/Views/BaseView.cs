/*
 * Declares a WPF Window subclass that adds nothing beyond an empty constructor.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.HelperClasses;
using System.Windows;

namespace JaldeMex.EAP.Plugin.Views
{
    public class BaseView : Window
    {
        public BaseView()
        {
        }     
    }
}
