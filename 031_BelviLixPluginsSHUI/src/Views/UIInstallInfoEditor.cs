using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using BrabeRex;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// The property grid's editor of a plate or bolt install point: it opens the bolt-layout dialog
    /// over the support's layout, which the dialog edits in place, and keeps the thickness and bolt
    /// spec chosen there for the caller to write back.
    /// </summary>
    public class UIInstallInfoEditor : UITypeEditor
    {
        private readonly SHInstance m_shInstance;
        private readonly Window m_parentWnd;

        public UIInstallInfoEditor(SHInstance shInstance, BoltLayout boltLayout, int ptNo, Window parentWnd)
        {
            m_shInstance = shInstance;
            BoltLayOut = boltLayout;
            PtNo = ptNo;
            m_parentWnd = parentWnd;
        }

        public BoltLayout BoltLayOut { get; }

        public int PtNo { get; }

        public double Thickness { get; private set; }

        public string BoltSpec { get; private set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var wnd = new InstallInfoEdit { Owner = m_parentWnd };
            var vm = new InstallInfoEditVM(m_shInstance, BoltLayOut, PtNo, wnd);
            wnd.DataContext = vm;
            if (wnd.ShowDialog() == true)
            {
                Thickness = vm.ThicknessValue;
                BoltSpec = vm.BoltSpecValue;
            }
            return value;
        }
    }
}
