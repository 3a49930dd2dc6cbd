/*
 * Works like the manufacturer-steel editor but for part specs: EditValue opens a modal spec list
 * seeded with the instance, part number, MEP data and current value, and on confirm returns the
 * chosen symbol's Name while SelectedSpecData keeps the whole symbol.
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
    /// The property grid's editor of a sub-part's part spec: it opens the part's spec list and keeps the symbol chosen there.
    /// </summary>
    public class UISelectPartEditor : UITypeEditor
    {
        private readonly SHInstance m_shInstance;
        private readonly int m_partNo;
        private readonly Window m_parentWnd;
        private readonly MEPModelData m_mepData;
        private readonly CalculateParentSHData m_parentData;
        private readonly Dictionary<string, List<string>> m_availableSymbolsInBulk;

        public UISelectPartEditor(SHInstance shInstance, int partNo, MEPModelData mepData, Window parentWnd, CalculateParentSHData parentData, Dictionary<string, List<string>> availableSymbolsInBulk)
        {
            m_shInstance = shInstance;
            m_partNo = partNo;
            m_parentWnd = parentWnd;
            m_mepData = mepData;
            m_parentData = parentData;
            m_availableSymbolsInBulk = availableSymbolsInBulk;
        }

        /// <summary>
        /// Null until a pick is confirmed; a cancelled edit keeps the previous symbol.
        /// </summary>
        public SHSymbolProperty SelectedSpecData { get; private set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A current value that is not a string reaches the view model as null.
            var vm = new SelectPartSpecVM(m_shInstance, m_partNo, m_mepData, value as string);
            var wnd = new SelectPartSpec { Owner = m_parentWnd, DataContext = vm };
            // Cancel, or a confirm with no symbol chosen, returns the old value unchanged.
            if (wnd.ShowDialog() != true || vm.SelectedSymbol() == null)
                return value;
            SelectedSpecData = vm.SelectedSymbol();
            return SelectedSpecData.Name;
        }
    }
}
