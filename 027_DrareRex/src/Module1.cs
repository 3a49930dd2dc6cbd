using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DrareRex;

/// <summary>
/// The module-level helpers of the host side: the Windows hook calls, the pick dialog's Finish
/// button, the pick of supports and a family type added or edited in the model.
/// </summary>
internal static class Module1
{
    [DllImport("user32.dll")]
    internal static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

    [DllImport("user32.dll")]
    internal static extern bool UnhookWindowsHookEx(int idHook);

    [DllImport("user32.dll")]
    internal static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    internal static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    internal static extern short GetAsyncKeyState(int vKey);

    /// <summary>The Finish button of the host's pick dialog.</summary>
    internal static void le(WindowTreeNode inNode, ref WindowTreeNode finishNode)
    {
        MyFunc.FindFinishButtonNode(inNode, ref finishNode);
    }

    /// <summary>
    /// The supports picked by the user (or, with preselect, already selected), by unique id, each
    /// once, appended to shObjects.
    /// </summary>
    internal static void kx(Selection selection, UIDocument uidoc, ref List<string> shObjects, bool preselect)
    {
        Document doc = uidoc.Document;
        SHFilter filter = new SHFilter(doc);
        IEnumerable<Element> picked = null;
        if (preselect)
        {
            picked = selection.GetElementIds().Select(id => doc.GetElement(id)).Where(e => e != null && filter.AllowElement(e)).ToList();
        }
        if (picked == null || !picked.Any())
        {
            picked = selection.PickObjects(ObjectType.Element, filter).Select(r => doc.GetElement(r.ElementId)).Where(e => e != null);
        }
        if (shObjects == null)
            shObjects = new List<string>();
        foreach (Element element in picked)
        {
            if (!shObjects.Contains(element.UniqueId))
                shObjects.Add(element.UniqueId);
        }
    }

    /// <summary>
    /// Adds the type symbolName to the family (or edits it when it is there), with the given text
    /// and number parameters, loads the family back and closes the family document; null when the
    /// family can't be edited.
    /// </summary>
    internal static Family RevitAddEditType(Document doc, Family family, string symbolName, Dictionary<string, string> textParams, Dictionary<string, double> symbolParams)
    {
        Document famDoc = doc.EditFamily(family);
        if (famDoc == null)
            return null;
        FamilyManager manager = famDoc.FamilyManager;
        using (Transaction trans = new Transaction(famDoc, "Add S&H Type"))
        {
            trans.Start();
            FamilyType type = null;
            foreach (FamilyType t in manager.Types)
            {
                if (t.Name == symbolName)
                    type = t;
            }
            if (type == null)
                type = manager.NewType(symbolName);
            manager.CurrentType = type;
            foreach (var kv in textParams ?? new Dictionary<string, string>())
            {
                FamilyParameter p = manager.get_Parameter(kv.Key);
                if (p != null && p.StorageType == StorageType.String)
                    manager.Set(p, kv.Value);
            }
            foreach (var kv in symbolParams ?? new Dictionary<string, double>())
            {
                FamilyParameter p = manager.get_Parameter(kv.Key);
                if (p != null && p.StorageType == StorageType.Double)
                    manager.Set(p, kv.Value);
            }
            trans.Commit();
        }
        Family loaded = famDoc.LoadFamily(doc, new FamilyLoadOpts());
        famDoc.Close(false);
        return loaded;
    }
}
