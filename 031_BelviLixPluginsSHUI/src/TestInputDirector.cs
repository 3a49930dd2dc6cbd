/*
 * Shows a text-input dialog and keeps the entered name for GetInputString. The view model is given
 * the window itself, and its Name is copied only when the dialog closes with a true result.
 */
using System;
using System.Resources;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BelviLix.Plugins.SH.UI.ViewModels;
using ZalveZo;
using BrabeRex;
using System.Windows.Forms;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
    public class TestInputDirector
    {
        /// <summary>
        /// Null until a dialog is confirmed; a later cancelled dialog keeps the earlier value.
        /// </summary>
        private string m_inputString;
        public TestInputDirector()
        {

        }
        /// <summary>
        /// Returns false when there is no resource manager, when a DataException occurs (shown in a
        /// message box) or when the dialog result is not true. Other exceptions are rethrown.
        /// </summary>
        public bool showDialog(IntPtr parentWnd)
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            if (ResManager == null)
            {
                return false;
            }
            bool? showResult = false;
            try
            {
                TestInput window = new TestInput();
                TestInputVM testmodel = new TestInputVM(window);
                window.DataContext = testmodel;
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowHelper = new WindowInteropHelper(window);
                    windowHelper.Owner = parentWnd;
                }
                showResult = window.ShowDialog();
                if (showResult == true)
                {
                    m_inputString = testmodel.Name;
                }
            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, ResManager.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            if (showResult != true)
            {
                return false;
            }
            return true;
        }

        public string GetInputString() 
        {
            return m_inputString;
        }
    }
}
