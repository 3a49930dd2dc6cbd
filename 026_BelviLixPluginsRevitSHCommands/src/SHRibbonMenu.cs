/*
 * Builds the plugin's Revit ribbon buttons from one resource manager, looking up each button's
 * label, tooltip and icons by a base name plus fixed suffixes. CreatePushButtonData is the shared
 * builder; AddSingleButton, AddStackedButtons and AddPulledButtons only decide how its results are
 * placed on a panel. The resource manager and assembly path are read once in the constructor and
 * reused for every button. Every button created here is bound to a command class in the executing
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using BrabeRex;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    public class SHRibbonMenu
    {
        /// <summary>
        /// Source of every label, tooltip and icon, taken from SHCommonSettings.SHResourceManager
        /// when the menu is built.
        /// </summary>
        ResourceManager m_rm;
        private string m_assemblyPath = "";

        /// <summary>
        /// 初始化
        /// </summary>
        public SHRibbonMenu()
        {
            // Each PushButtonData points Revit at this file to load its command class, so command
            // classes must live in the executing assembly.
            m_assemblyPath = Assembly.GetExecutingAssembly().Location;
            m_rm = SHCommonSettings.SHResourceManager;
        }

        /// <summary>
        /// Bitmap to BitmapImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource BitmapToBitmapImage(Bitmap bitmap)
        {
            // Converts through the bitmap's GDI handle; Int32Rect.Empty takes the whole image
            // instead of a sub-rectangle.
            BitmapSource result = Imaging.CreateBitmapSourceFromHBitmap(
                bitmap.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            return result;
        }

        /// <summary>
        /// 为ribbon上的命令按钮添加图标、名称等信息
        /// </summary>
        /// <param name="btnName"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        private PushButtonData CreatePushButtonData(string btnName, CommandId cid)
        {
            // For btnName "CopySH" the keys are "CopySHBtnName", "CopySHBtnTip", "CopySH" for the
            // large icon and "CopySH_small" for the small one.
            string btnDisplayName = m_rm.GetString(btnName + "BtnName");
            string btnTip = m_rm.GetString(btnName + "BtnTip");
            Bitmap largeImageIcon = (Bitmap)m_rm.GetObject(btnName);
            Bitmap smallImageIcon = (Bitmap)m_rm.GetObject(btnName + "_small");
            // Only the label is required; a missing tooltip or icon still yields a button.
            if (btnDisplayName == null)
            {
                return null;
            }

            const string className = "BelviLix.Plugins.Revit.SH.Commands.";
            // The class name is the namespace plus the button name, so the resource key must match
            // the command class name exactly; "Foo" runs "BelviLix.Plugins.Revit.SH.Commands.Foo"
            // as "cmdFoo".
            PushButtonData button =  new PushButtonData("cmd" + btnName, btnDisplayName, this.m_assemblyPath, className + btnName);

            // Help is looked up only for a declared, known command id, so an integer cast to
            // CommandId that has no named value is skipped.
            if (CommandId.UnknownCommand != cid && Enum.IsDefined(typeof(CommandId), cid) == true)
            {
                // Any exception from the help lookup is swallowed, so a help failure leaves the
                // button without help rather than stopping the ribbon build.
                try
                {
                    ContextualHelp help;
                    if (ContextualHelpManager.Instance.TryGetContextualHelp(cid, out help) == true)
                    {
                        button.SetContextualHelp(help);
                    }
                }
                catch (Exception)
                {
                }
            }

            button.ToolTip = btnTip;

            // Icons are assigned only when the resource exists, leaving Revit's default otherwise.
            if (null != largeImageIcon)
            {
                button.LargeImage = BitmapToBitmapImage(largeImageIcon);
            }

            if (null != smallImageIcon)
            {
                button.Image = BitmapToBitmapImage(smallImageIcon);
            }

            return button;
        }

        /// <summary>
        /// 添加单独按钮
        /// </summary>
        /// <param name="rbnPanel"></param>
        /// <param name="btnName"></param>
        /// <param name="ci"></param>
        public void AddSingleButton(RibbonPanel rbnPanel, string btnName, CommandId ci)
        {
            // A button with no label resource comes back null here and is not added to the
            // panel.
            PushButtonData buttonData = CreatePushButtonData(btnName, ci);
            if (null != buttonData)
            {
                rbnPanel.AddItem(buttonData);
            }
        }

        /// <summary>
        /// 添加堆叠按钮
        /// </summary>
        /// <param name="rbnPanel"></param>
        /// <param name="btns"></param>
        public void AddStackedButtons(RibbonPanel rbnPanel, Dictionary<CommandId, string> btns)
        {
            List<PushButtonData> buttonData = new List<PushButtonData>();
            foreach (var item in btns)
            {
                PushButtonData button = CreatePushButtonData(item.Value, item.Key);
                if (null != button)
                {
                    buttonData.Add(button);
                }
            }
            // Stacks take exactly two or three buttons, counted after unlabelled entries are
            // dropped; for example four entries with one unlabelled give three and stack, while
            // four labelled entries add nothing.
            if (buttonData.Count != 2 && buttonData.Count != 3)
                return;
            if (2 == buttonData.Count) //添加两个绑定按钮
            {
                rbnPanel.AddStackedItems(buttonData[0], buttonData[1]);
            }
            else //添加三个绑定按钮
            {
                if (3 == buttonData.Count)
                {
                    rbnPanel.AddStackedItems(buttonData[0], buttonData[1], buttonData[2]);
                }
            }
        }

        /// <summary>
        /// 添加分组按钮
        /// </summary>
        /// <param name="rbnPanel"></param>
        /// <param name="pullDownBtnName"></param>
        /// <param name="itemBtns"></param>
        /// <param name="bSwitchButton"></param>
        public void AddPulledButtons(RibbonPanel rbnPanel, string pullDownBtnName, Dictionary<CommandId, string> itemBtns, bool bSwitchButton)
        {
            // An empty item set creates no pull-down button at all.
            if (itemBtns.Count == 0)
                return;

            // Unlike CreatePushButtonData, a missing label is not checked here before the button
            // data is built.
            string btnName = m_rm.GetString(pullDownBtnName + "BtnName");
            string btnTip = m_rm.GetString(pullDownBtnName + "BtnTip");
            Bitmap largeImageIcon = (Bitmap)m_rm.GetObject(pullDownBtnName);
            Bitmap smallImageIcon = (Bitmap)m_rm.GetObject(pullDownBtnName + "_small");
            PulldownButtonData pulldownButtonData = null;
            // SplitButtonData derives from PulldownButtonData, so either kind fits the same
            // variable and gets the same tooltip and icons.
            if (bSwitchButton)
            {
                pulldownButtonData = new SplitButtonData("cmd" + pullDownBtnName, btnName);
            }
            else
            {
                pulldownButtonData = new PulldownButtonData("cmd" + pullDownBtnName, btnName);
            }

            pulldownButtonData.ToolTip = btnTip;

            if (null != largeImageIcon)
            {
                pulldownButtonData.LargeImage = BitmapToBitmapImage(largeImageIcon);
            }

            if (null != smallImageIcon)
            {
                pulldownButtonData.Image = BitmapToBitmapImage(smallImageIcon);
            }

            // The split button Revit returns also derives from PulldownButton, so the cast works
            // in both cases; child buttons are added in the dictionary's enumeration order.
            PulldownButton pulldownButton = rbnPanel.AddItem(pulldownButtonData) as PulldownButton;
            foreach (var item in itemBtns)
            {
                PushButtonData buttonData = CreatePushButtonData(item.Value, item.Key);
                if (null != buttonData)
                {
                    pulldownButton.AddPushButton(buttonData);
                }
            }
        }
    }
}
