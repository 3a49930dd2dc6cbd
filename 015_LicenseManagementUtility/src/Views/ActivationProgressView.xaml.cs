/*
 * Code-behind for a progress window. It exposes a write-only ProgressLabel that replaces the
 * label's content on each set.
 */
using System;
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for ActivationProgressView.xaml
    /// </summary>
    public partial class ActivationProgressView : Window
    {
        /// <summary>
        /// Starts with a no-op handler, so invoking it never needs a null check.
        /// </summary>
        public event EventHandler Cancel = (a, c) => { };
        public ActivationProgressView()
        {
            InitializeComponent();
        }

        public string ProgressLabel
        {
            set
            {
                ActivationProgressLabel.Content = value;
            }
        }

    }
}
