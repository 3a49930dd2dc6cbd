/*
 * Holds one database or symbol row for binding. Install and DontAsk exclude each other, and every
 * DontAsk assignment passes the row's lowercased name with "no" (when DontAsk is true) or "yes" to
 * the subscribed handlers.
 */
using System;
using System.Windows.Media.Imaging;
using CheckForUpdates.ViewModels;

namespace CheckForUpdates.Models
{
    public class DatabSymbolDisplayModel : VMBase
    {
        private bool installValue;
        private bool dontAskValue;

        public event DontAskCheckedHandler EventDontAsk;

        public delegate void DontAskCheckedHandler(string fileName, string mode);

        public bool Install
        {
            get
            {
                return installValue;
            }

            set
            {
                this.installValue = value;
                // Ticking Install clears DontAsk, which in turn raises the DontAsk event with
                // "yes".
                if (value == true && this.DontAsk == true)
                {
                    this.DontAsk = false;
                }
                this.NotifyPropertyChanged("Install");
            }
        }

        public BitmapImage DatabaseIcon { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Installed { get; set; }

        public string Available { get; set; }

        public string LogoUrl { get; set; }

        public bool DontAsk
        {
            get
            {
                return this.dontAskValue;
            }
            set
            {
                // The field is written before the check, so when this clears Install, the Install
                // setter gets false and does not touch DontAsk again.
                this.dontAskValue = value;
                if (value == true && this.Install == true)
                {
                    this.Install = false;
                }

                // Raised on every assignment, even one that leaves the value unchanged.
                OnEventDontAsk();
            }
        }
        public void SetEventHandler(DontAskCheckedHandler eventHandler)
        {
            // Each call adds another subscriber; registering the same handler twice makes it run
            // twice per change.
            this.EventDontAsk += new DontAskCheckedHandler(eventHandler);
        }
        public void OnEventDontAsk()
        {
            if (this.EventDontAsk != null)
            {
                var mode = "yes";
                if (this.DontAsk)
                {
                    mode = "no";
                }
                var file = this.Name.ToLower();
                this.EventDontAsk(file, mode);
            }
        }
    }
}
