/*
 * Shows the numbering settings dialog and keeps its settings across director instances. The
 * settings object and the last confirmed range choice are static. The first constructor loads the
 * settings from XML, or creates defaults when that yields null, and every later dialog reuses
 * them. A confirmed dialog writes the settings back to XML and remembers the range. The getters
 * then read the outcome from the view model of the last showDialog call.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BelviLix.Plugins.SH.UI.ViewModels;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI 
{
    public class SHNumberingDirector
    {
        private SHNumberingVM m_viewModel;
        /// <summary>
        /// Set by the first constructor and, since it is never null afterwards, never reloaded.
        /// </summary>
        private static SHNumberingData m_SHNumberingData;
        private static RangeEnum m_rangeEnumBak;

        public SHNumberingDirector()
        {
            if (m_SHNumberingData == null)
            {
                m_SHNumberingData = NumberingUIXmlUtility.Deserialize();
            }
            if (m_SHNumberingData == null)
            {
                m_SHNumberingData = new SHNumberingData();
            }
        }

        /// <summary>
        /// Initialize Settings dialog, based on given structure containing current settings
        /// </summary>
        /// <returns>returns true if Parameters window was approved</returns>
        public bool showDialog(List<string> Levels, bool ObjectSelected, IntPtr parentWnd)
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            if (ResManager == null)
            {
                return false;
            }
            bool? showResult = false;
            try
            {
                // The range kept from the last confirmed dialog is passed into each new view
                // model.
                m_viewModel = new SHNumberingVM(m_SHNumberingData,Levels, ObjectSelected, m_rangeEnumBak);
                SHNumbering window = new SHNumbering();
                window.DataContext = m_viewModel;
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowHelper = new WindowInteropHelper(window);
                    windowHelper.Owner = parentWnd;
                }
                showResult = window.ShowDialog();
                if (showResult == true)
                {
                    // Saving and remembering the range happen only when the dialog returns true; a
                    // cancelled dialog leaves the XML file and m_rangeEnumBak unchanged.
                    NumberingUIXmlUtility.Serialize(m_SHNumberingData);
                    m_rangeEnumBak = m_viewModel.EnumProperty;
                }
            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, ResManager.GetString("UI_WaringTitle"));
                return false;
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

        public SHNumberingData getSettingData()
        {
            return m_SHNumberingData;
        }

        /// <summary>
        /// This method and the two getters below read m_viewModel, which stays null until
        /// showDialog has created it. showDialog does not create it when the resource manager is
        /// missing.
        /// </summary>
        public ReturnType getOpType()
        {
            return m_viewModel.RetType;
        }

        public RangeEnum getRangeEnum()
        {
            return m_viewModel.EnumProperty;
        }

        public List<string> getLevels()
        {
            return m_viewModel.GetBuildngLevels();
        }
    }
}
