// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.TaskDialog, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Nothing is shown: AllowCancellation and the icon are unused, WasVerificationChecked is
    /// always false and a command link's supporting text is dropped, whereas Revit displays the
    /// dialog and reports what the user chose.
    /// </summary>
    public class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }
        public string Title { get; set; }
        public string TitleAutoPrefix { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public string FooterText { get; set; }
        public string VerificationText { get; set; }
        public bool AllowCancellation { get; set; } = true;
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;
        public TaskDialogResult DefaultButton { get; set; } = TaskDialogResult.None;
        public bool EnableMarqueeProgressBar { get; set; }
        private readonly List<(TaskDialogCommandLinkId id, string text)> links = new List<(TaskDialogCommandLinkId, string)>();
        public void AddCommandLink(TaskDialogCommandLinkId linkId, string mainContent) => links.Add((linkId, mainContent));
        public void AddCommandLink(TaskDialogCommandLinkId linkId, string mainContent, string supportingContent) => links.Add((linkId, mainContent));
        public bool WasVerificationChecked() => false;
        /// <summary>Prints the dialog; the answer is its default button, else its first button (no one is there to click).</summary>
        public TaskDialogResult Show()
        {
            StandInLog.Write("TaskDialog [" + Title + "] " + string.Join(" | ", new[] { MainInstruction, MainContent, ExpandedContent, FooterText }.Where(s => !string.IsNullOrEmpty(s))));
            foreach (var l in links) StandInLog.Write("  link " + l.id + ": " + l.text);
            if (DefaultButton != TaskDialogResult.None) return DefaultButton;
            if (links.Count > 0) return (TaskDialogResult)(int)links[0].id;
            foreach (TaskDialogCommonButtons b in new[] { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.No, TaskDialogCommonButtons.Cancel, TaskDialogCommonButtons.Retry, TaskDialogCommonButtons.Close })
                if ((CommonButtons & b) != 0) return ToResult(b);
            return TaskDialogResult.Close;
        }
        private static TaskDialogResult ToResult(TaskDialogCommonButtons b)
        {
            switch (b)
            {
                case TaskDialogCommonButtons.Ok: return TaskDialogResult.Ok;
                case TaskDialogCommonButtons.Yes: return TaskDialogResult.Yes;
                case TaskDialogCommonButtons.No: return TaskDialogResult.No;
                case TaskDialogCommonButtons.Cancel: return TaskDialogResult.Cancel;
                case TaskDialogCommonButtons.Retry: return TaskDialogResult.Retry;
                default: return TaskDialogResult.Close;
            }
        }
        public static TaskDialogResult Show(string title, string mainInstruction) => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton) => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons, DefaultButton = defaultButton }.Show();
    }
}
