/*
 * Plugs a modal picker into a property grid: EditValue opens the manufacturer-steel dialog for the
 * stored part, seeded with the current value, and on confirm returns the chosen symbol's
 * Specification as the new value while SelectedSpecData keeps the whole symbol.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using BrabeRex;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// The property grid's editor of a sub-part's manufacturer steel: it opens the manufacturer's steel specs of the part and keeps the one chosen there.
    /// </summary>
    public class UISelectManuSteelEditor : UITypeEditor
    {
        private readonly SHInstance m_shInstance;
        private readonly int m_partNo;
        private readonly Window m_parentWnd;
        private readonly MEPModelData m_mepData;

        public UISelectManuSteelEditor(SHInstance shInstance, int partNo, MEPModelData mepData, Window parentWnd)
        {
            m_shInstance = shInstance;
            m_partNo = partNo;
            m_parentWnd = parentWnd;
            m_mepData = mepData;
        }

        /// <summary>
        /// Null until a pick is confirmed; a later cancelled edit keeps the last confirmed symbol.
        /// </summary>
        public SHSteelSymbolProperty SelectedSpecData { get; private set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The current value seeds the picker only when it is a string; anything else is passed
            // as null.
            var vm = new SelectManuSteelVM(m_shInstance, m_partNo, value as string);
            var wnd = new SelectManuSteel { Owner = m_parentWnd, DataContext = vm };
            // Returning the incoming value leaves the property as it was.
            if (wnd.ShowDialog() != true || vm.SelectedSymbol() == null)
                return value;
            SelectedSpecData = vm.SelectedSymbol();
            return SelectedSpecData.Specification;
        }
    }
}
