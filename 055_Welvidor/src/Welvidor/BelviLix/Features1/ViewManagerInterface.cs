/*
 * Keeps the active application, its document and a configuration path for a view manager command;
 * running it only calls showUI and returns its result.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using SelvaLin;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// View manager interface.
    /// </summary>
    public partial class ViewManagerInterface
    {
        private UIApplication _uiApp;
        private UIDocument _uiDoc;
        private Document _doc;
        private string _configPath;

        /// <summary>
        /// Constructor of ViewManagerInterface class.
        /// </summary>
        public ViewManagerInterface(string configPath, UIApplication uiApp)
        {
            _uiApp = uiApp;
            // An active document must be open, because its Document is read at once.
            _uiDoc = uiApp.ActiveUIDocument;
            _doc = _uiDoc.Document;
            // The path is stored as given; nothing here checks it.
            _configPath = configPath;
        }

        /// <summary>
        /// Run the command.
        /// </summary>
        public Boolean runCommand()
        {
            return showUI();
        }
    }
}
