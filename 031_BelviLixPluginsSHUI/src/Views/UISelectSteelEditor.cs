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
    /// The property grid's editor of a sub-part's section steel: it opens the steel library of the part and keeps the section and standard chosen there.
    /// </summary>
    public class UISelectSteelEditor : UITypeEditor
    {
        private readonly SHInstance m_shInstance;
        private readonly int m_partNo;
        private readonly Window m_parentWnd;

        public UISelectSteelEditor(SHInstance shInstance, int partNo, Window parentWnd)
        {
            m_shInstance = shInstance;
            m_partNo = partNo;
            m_parentWnd = parentWnd;
        }

        public SHSteelSymbolProperty SectionSteelData { get; private set; }

        /// <summary>The steel standard the section was chosen from.</summary>
        public string SteelStdCode { get; private set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var vm = new SelectSteelVM(m_shInstance, m_partNo, value as string);
            var wnd = new SelectSteel { Owner = m_parentWnd, DataContext = vm };
            if (wnd.ShowDialog() != true || vm.SelectedSteel == null)
                return value;
            SectionSteelData = vm.SelectedSteel;
            SteelStdCode = vm.SelectedStandardSteel;
            return SectionSteelData.Specification;
        }
    }
}
