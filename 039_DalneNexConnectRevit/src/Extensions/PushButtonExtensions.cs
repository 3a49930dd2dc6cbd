/*
 * Refreshes the text, images and contextual help of an existing ribbon push button from a new
 * PushButtonData. It throws if the new definition names a different assembly, class or button
 * name.
 */
using Autodesk.Revit.UI;
using System;

namespace DalneNex.Connect.Revit.Extensions
{
    public static class PushButtonExtensions
    {
        /// <summary>
        /// Update an existing button with new definition
        /// </summary>
        /// <param name="button">Original button</param>
        /// <param name="data">New button definition</param>
        public static void UpdateButtonData(this PushButton button, PushButtonData data)
        {
            // Check parameters
            if (button.AssemblyName != data.AssemblyName) throw new ArgumentException("Button AssemblyName cannot be changed!", "AssemblyName");
            // Every identity check comes before the first assignment, so an ArgumentException
            // leaves the button untouched.
            if (button.ClassName != data.ClassName) throw new ArgumentException("Button ClassName cannot be changed!", "ClassName");
            if (button.Name != data.Name) throw new ArgumentException("Button Name cannot be changed!", "Name");

            // Update button
            button.ItemText = data.Text;
            // Properties of data that are not assigned here, such as ToolTip and LongDescription,
            // leave the button as it was.
            button.Image = data.Image;
            button.LargeImage = data.LargeImage;
            button.ToolTipImage = data.ToolTipImage;
            button.SetContextualHelp(data.GetContextualHelp());
        }
    }
}
