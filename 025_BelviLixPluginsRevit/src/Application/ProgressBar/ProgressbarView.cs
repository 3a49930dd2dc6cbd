using System;
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Application.ProgressBar
{
    /// <summary>
    /// Progress window of a long family job: it starts the job once shown, the job reports each
    /// step through UpdateStatus and ends the dialog through CloseView.
    /// </summary>
    public class ProgressbarView : Window
    {
        private readonly System.Windows.Controls.ProgressBar progressBar;
        private readonly Func<ProgressbarView, bool> work;
    
        public ProgressbarView(string title, string text, int steps, Func<ProgressbarView, bool> work, bool closeWhenDone = true)
        {
            CloseWhenDone = closeWhenDone;
            this.work = work;
            Title = title;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            progressBar = new System.Windows.Controls.ProgressBar { Minimum = 0, Maximum = steps, Height = 20, Margin = new Thickness(10) };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = text, Margin = new Thickness(10, 10, 10, 0) });
            panel.Children.Add(progressBar);
            Content = panel;
            ContentRendered += (sender, args) => this.work(this);
        }
    
        public void UpdateStatus(int progress)
        {
            progressBar.Value = progress;
        }
    
        /// <summary>The dialog closes by itself once the job reports it is done.</summary>
        public bool CloseWhenDone { get; }

        /// <summary>The job is done: the dialog ends with its result.</summary>
        public void Completed(bool result) => CloseView(result);

        public void CloseView(bool result)
        {
            DialogResult = result;
        }
    }
}
