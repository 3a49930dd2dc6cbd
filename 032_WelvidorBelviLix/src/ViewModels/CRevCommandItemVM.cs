/*
 * Represents a clickable command entry in an image-item list. The full constructors capture a
 * command id, an item id and a callback, and wrap them in a RelayCommand that passes both ids to
 * the callback when executed. The two differ in whether an Image goes to the base class and in the
 * starting IsExpanded value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCommandItemVM : CRevImageItemVM
    {
        public CRevCommandItemVM() : base()
        {
            // The parameterless constructor sets only FilteringTexts, so Command stays null and no
            // callback is stored.
            FilteringTexts = new List<string>();
        }

        public CRevCommandItemVM(Image image, string text1, string text2, int commandId, string itemId, Action<int, string> action)
            : base(image, text1, text2, commandId)
        {
            CommandId = commandId;
            ItemId = itemId;
            Action = action;
            Command = new RelayCommand(
                param =>
                {
                    // Action is read when the command runs, not when it is built; a null callback
                    // makes execution do nothing.
                    if (Action != null)
                    {
                        Action(CommandId, ItemId);
                    }
                });
            // Entries built with an image start collapsed; text-only entries start expanded.
            IsExpanded = false;
            FilteringTexts = new List<string>();
        }

        public CRevCommandItemVM(
            string text1,
            string text2,
            int commandId,
            string itemId,
            Action<int, string> action) : base(text1, text2)
        {
            CommandId = commandId;
            ItemId = itemId;
            Action = action;
            Command = new RelayCommand(
                param =>
                {
                    if (Action != null)
                    {
                        Action(CommandId, ItemId);
                    }
                });
            IsExpanded = true;
            FilteringTexts = new List<string>();
        }

        private int CommandId { get; set; }

        private string ItemId { get; set; }

        public bool IsExpanded
        {
            get => PropertyValue(() => IsExpanded);
            set => SetPropertyValue(() => IsExpanded, value);
        }

        public ICommand Command { get; set; }

        private Action<int, string> Action { get; set; }

        /// <summary>
        /// Every constructor starts this as an empty list; nothing in this class fills or reads it.
        /// </summary>
        public List<string> FilteringTexts { get; set; }
    }
}
