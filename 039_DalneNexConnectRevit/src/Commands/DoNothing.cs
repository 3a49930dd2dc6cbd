using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Interfaces;
using System;
using System.Reflection;
using static Autodesk.Revit.UI.Result;

namespace DalneNex.Connect.Revit.Commands;

/// <summary>
/// An external command defined in the add-in manifest can be queried by product suite and other 
/// host applications, although no explicit host binding will be created without active add-in
/// code. This command is also hidden in the user interface and hence, cannot be executed by a 
/// user, although host applications can always invoke this and any other external command. 
/// As such, a no-operation command provides a surrogate for another command to be executed by 
/// extending its functionality in add-in code as happens, for example, when updating read-only 
/// command data in the manifest file only after specific conditions are satisfied. This functionality 
/// can be used to present a command with alternative capabilities depending on a licensing scheme.
/// </summary>
[Transaction(TransactionMode.Manual)]
public class DoNothing : IExternalCommand, IIgnoreFeature
{
    /// <summary>
    /// Matches the names produced by GetStackedRibbonButtonData, for example EmptyStackSlot
    /// followed by 32 uppercase hex digits. The GUID in the name is written without hyphens
    /// and in uppercase, so a case-sensitive match recognises these names.
    /// </summary>
    public static string Regex { get; } = "EmptyStackSlot[0-9A-F]{32}";

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        return Succeeded;
    }

    /// <summary>
    /// Each call creates a new GUID in the name, because ribbon button names must be unique within
    /// a panel. The text is made of whitespace and zero-width characters, so the slot looks blank.
    /// </summary>
    public static RibbonItemData GetStackedRibbonButtonData()
    {
        return new PushButtonData(
            $"EmptyStackSlot{Guid.NewGuid().ToString("N").ToUpperInvariant()}",
            "\u2009\u200A\u200B\u202F",
            Assembly.GetExecutingAssembly().Location,
            typeof(DoNothing).FullName);
    }
}
