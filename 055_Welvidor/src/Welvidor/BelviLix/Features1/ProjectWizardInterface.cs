/*
 * Opens the project wizard for the active Revit document and closes its window when that document
 * closes or when a view from another document is activated. The constructor captures the active UI
 * document and subscribes both handlers. runCommand builds a director and runs it with an
 * external-event helper. Each handler detaches itself after closing the window.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Events;
using NorroVan.Utils;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// 项目向导接口
    /// </summary>
    public class ProjectWizardInterface
    {
        /// <summary>
        /// 项目向导控制器
        /// </summary>
        private global::BelviLix.Plugins.Features1.UI.ProjectWizardDirector _director;
        /// <summary>
        /// Revit应用.
        /// </summary>
        private UIApplication _uiApp;
        /// <summary>
        /// Ui文档
        /// </summary>
        UIDocument _uiDoc;
        /// <summary>
        /// 当前文档
        /// </summary>
        Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uiApp">Revit应用</param>
        public ProjectWizardInterface(UIApplication uiApp)
        {
            this._uiApp = uiApp;
            // The active UI document and its document are fixed at construction; OnViewActivated
            // later compares against this _doc.
            _uiDoc = uiApp.ActiveUIDocument;
            _doc = _uiDoc.Document;
            _uiDoc.Document.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(OnDocumentClosing);
            uiApp.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(OnViewActivated);
        }

        /// <summary>
        /// 运行命令栏命令
        /// </summary>
        /// <returns></returns>
        public bool runCommand()
        {
            return showUI();
        }

        public static void ChangedDataBase(String filePath)
        {

        }
        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <returns></returns>

        private bool showUI()
        {

            //初始化对话框
            System.IntPtr hwndRevit = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

            // Each runCommand call creates a new director, replacing the one that the event
            // handlers close.
            _director = new global::BelviLix.Plugins.Features1.UI.ProjectWizardDirector(_uiDoc);
            NorroVan.Utils.ExternalEventHelper evenHelper = new NorroVan.Utils.ExternalEventHelper(_uiApp);
            _director.Execute(evenHelper);
            return true;

        }

        void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            // Documents are compared by hash code; activating another view of the same document
            // leaves the window and the subscription in place.
            if (e.Document.GetHashCode() != _doc.GetHashCode())
            {
                _director.CloseWindow();
                // Removing a new delegate for the same method and instance detaches the existing
                // subscription.
                _uiApp.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(OnViewActivated);
            }

        }
        void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            _director.CloseWindow();
            _uiDoc.Document.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(OnDocumentClosing);
        }
    }
}
