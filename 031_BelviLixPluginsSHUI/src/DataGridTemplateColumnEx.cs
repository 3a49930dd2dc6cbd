/*
 * A DataGrid template column whose cells show what DynamicBinding yields. The base class builds
 * the display or editing element from its templates, then that element's content is rebound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BelviLix.Plugins.SH.UI
{
    class DataGridTemplateColumnEx : DataGridTemplateColumn
    {
        public Binding DynamicBinding
        {
            get;
            set;
        }
        protected override FrameworkElement GenerateEditingElement(System.Windows.Controls.DataGridCell cell, object dataItem)
        {
            FrameworkElement element = base.GenerateEditingElement(cell, dataItem);
            // Editing and display elements get the same binding, so a cell shows the same value in
            // edit mode as when it is not being edited.
            element.SetBinding(ContentPresenter.ContentProperty, DynamicBinding);
            return element;
        }
        protected override FrameworkElement GenerateElement(System.Windows.Controls.DataGridCell cell, object dataItem)
        {
            FrameworkElement element = base.GenerateElement(cell, dataItem);
            element.SetBinding(ContentPresenter.ContentProperty, DynamicBinding);
            return element;
        }
    }
}
