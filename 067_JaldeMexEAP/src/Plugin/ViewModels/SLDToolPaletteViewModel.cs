/*
 * Backs the single-line-diagram tool palette. The constructor splits a dictionary of palette
 * elements into one observable list per category for binding. One string command turns a clicked
 * element's command name into a command that is run in the active AutoCAD document.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class SLDToolPaletteViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// A single command instance is created in the constructor and then returned by
        /// ButtonCommand.
        /// </summary>
        ICommand _buttonCommand;
        #endregion
        #region Constructor

        /// <summary>
        /// The dictionary must contain all five keys; a missing key makes the indexer throw
        /// KeyNotFoundException, and construction fails.
        /// </summary>
        public SLDToolPaletteViewModel(Dictionary<SLDPaletteElementEnumeration, List<SLDPaletteElement>> lstPaletteElement)
        {
            FavouritesList = new ObservableCollection<SLDPaletteElement>(lstPaletteElement[SLDPaletteElementEnumeration.Favourites]);
            SourceList = new ObservableCollection<SLDPaletteElement>(lstPaletteElement[SLDPaletteElementEnumeration.Source]);
            // The Switchboard category is the one that fills DistributionList.
            DistributionList = new ObservableCollection<SLDPaletteElement>(lstPaletteElement[SLDPaletteElementEnumeration.Switchboard]);
            LoadList = new ObservableCollection<SLDPaletteElement>(lstPaletteElement[SLDPaletteElementEnumeration.Load]);
            InterConnectionList = new ObservableCollection<SLDPaletteElement>(lstPaletteElement[SLDPaletteElementEnumeration.InterConnection]);
            // The command's parameter is the command name, passed from the binding.
            _buttonCommand = new DelegateCommand<string>(ExecuteButtonCommand);
        }

        #endregion

        #region Property

        public ObservableCollection<SLDPaletteElement> FavouritesList { get; set; }

        public ObservableCollection<SLDPaletteElement> SourceList { get; set; }

        public ObservableCollection<SLDPaletteElement> DistributionList { get; set; }

        public ObservableCollection<SLDPaletteElement> LoadList { get; set; }

        public ObservableCollection<SLDPaletteElement> InterConnectionList { get; set; }

        public ICommand ButtonCommand
        {
            get
            {
                return _buttonCommand;
            }
        }
        #endregion

        #region Command Action

        private void ExecuteButtonCommand(string commandName)
        {
            // A null or empty command name is ignored.
            if (!string.IsNullOrEmpty(commandName))
            {
                // Nothing is done when no document is open.
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                    return;
                var ed = doc.Editor;
                // The editor regenerates the drawing before the command is queued.
                ed.Regen();
                // The "_." prefix asks AutoCAD for the global, built-in command name, and the
                // trailing newline acts as Enter so the command runs at once.
                doc.SendStringToExecute("_." + commandName + "\n", false, false, false);
            }
        }

        /// <summary>
        /// Move Mouse cursor position by 10px.
        /// </summary>
        private void MoverCursor()
        {
            // Shifts the screen cursor 10 pixels right and 10 pixels down from where it is now.
            var point = System.Windows.Forms.Cursor.Position;
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(point.X + 10, point.Y + 10);
        }

        #endregion
    }
}
