/*
 * Extends ComboBox with a replaceable data template for the selection box and an optional
 * open-on-hover mode. OnApplyTemplate stores a ContentPresenter found by
 * StaticDialogUtils.FindVisualChild and applies SelectionBoxTemplate to it. The property-changed
 * callback writes to that stored presenter, so a template set before the control template is
 * applied takes effect later, in OnApplyTemplate. With OpenOnHover on, entering the control opens
 * the drop-down, moving over it can close it, and left clicks outside the popup are swallowed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    [ExcludeFromCodeCoverage]
    internal class CRevComboBox : ComboBox
    {
        /// <summary>
        /// Measure and arrange run again when the value changes, because a new template can change
        /// the size of the selection box.
        /// </summary>
        public static readonly DependencyProperty SelectionBoxTemplateProperty =
            DependencyProperty.Register("SelectionBoxTemplate",
                typeof(DataTemplate), typeof(CRevComboBox),
                new FrameworkPropertyMetadata(null, OnSelectionBoxTemplateChanged)
                {
                    AffectsMeasure = true,
                    AffectsArrange = true
                });

        public static readonly DependencyProperty OpenOnHoverProperty =
            DependencyProperty.Register("OpenOnHover",
                typeof(bool), typeof(CRevComboBox),
                new PropertyMetadata(false));

        /// <summary>
        /// Null until OnApplyTemplate runs, and null again if no ContentPresenter is found; the
        /// change callback does nothing while it is null.
        /// </summary>
        private ContentPresenter selectionBoxHost;

        public bool OpenOnHover
        {
            get => (bool)GetValue(OpenOnHoverProperty);
            set => SetValue(OpenOnHoverProperty, value);
        }

        /// <summary>
        ///     Алтернативный шаблон данных для SelectionBox - сайта куда выгружается
        ///     текущий выделенный элеимент из ItemsSource.<br />
        ///     Если не задан или NULL - используется SelectionBoxItemTemplate.
        /// </summary>
        public DataTemplate SelectionBoxTemplate
        {
            get => (DataTemplate)GetValue(SelectionBoxTemplateProperty);
            set => SetValue(SelectionBoxTemplateProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            selectionBoxHost = StaticDialogUtils.FindVisualChild<ContentPresenter>(this);
            // A null SelectionBoxTemplate leaves the presenter with the template it already has.
            if (selectionBoxHost != null && SelectionBoxTemplate != null) selectionBoxHost.ContentTemplate = SelectionBoxTemplate;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (OpenOnHover) IsDropDownOpen = true;

            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (OpenOnHover)
            {
                var popup =
                    (Popup)
                    this.Template.FindName("PART_Popup", this);
                if (popup == null) return;

                // The drop-down closes when the pointer is on the combo box element itself and not
                // on any element inside the popup.
                if (IsDropDownOpen &&
                    !popup.IsMouseOver && IsMouseDirectlyOver) IsDropDownOpen = false;
            }

            base.OnMouseMove(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (OpenOnHover && IsDropDownOpen)
            {
                var popup =
                    (Popup)
                    this.Template.FindName("PART_Popup", this);
                if (popup != null && !popup.IsMouseOver)
                {
                    // Marking the preview event handled keeps the click from reaching the combo
                    // box's own handlers, so the open drop-down is not toggled.
                    e.Handled = true;
                    return;
                }
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        private static void OnSelectionBoxTemplateChanged(DependencyObject s,
            DependencyPropertyChangedEventArgs e)
        {
            var editor = (CRevComboBox)s;
            if (editor.selectionBoxHost == null)
                return;
            // Clearing the property to null puts SelectionBoxItemTemplate back on the presenter.
            if (e.NewValue != null)
                editor.selectionBoxHost.ContentTemplate = e.NewValue as DataTemplate;
            else
                editor.selectionBoxHost.ContentTemplate = editor.SelectionBoxItemTemplate;
        }
    }
}
