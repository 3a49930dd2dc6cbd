using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using BrabeRex;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// The property grid's editor of a sub-part's specification: it opens the spec list of the part
    /// and keeps the symbol chosen there (null when the dialog was cancelled).
    /// </summary>
    public class UISelectSpecEditor : UITypeEditor
    {
        private readonly SHInstance m_shInstance;
        private readonly int m_partNo;
        private readonly MEPModelData m_pipeData;
        private readonly Window m_parentWnd;

        public UISelectSpecEditor(SHInstance shInstance, int partNo, MEPModelData pipeData, Window parentWnd)
        {
            m_shInstance = shInstance;
            m_partNo = partNo;
            m_pipeData = pipeData;
            m_parentWnd = parentWnd;
        }

        public SHSymbolProperty SelectedSpecData { get; private set; }

        public int PartNo() => m_partNo;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var vm = new SelectPartSpecVM(m_shInstance, m_partNo, m_pipeData, value as string);
            var wnd = new SelectPartSpec { Owner = m_parentWnd, DataContext = vm };
            SelectedSpecData = wnd.ShowDialog() == true ? vm.SelectedSymbol() : null;
            return SelectedSpecData != null ? SelectedSpecData.Name : value;
        }
    }
}
