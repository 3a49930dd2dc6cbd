/*
 * Tests the configuration file manager's models and view models without WPF: opening, sorting,
 * editing, filtering and saving description code trees; reading and writing solar code trees;
 * picking a tree by file extension; and storing the last file name in the registry. Trees are read
 * through CObjectTreeFactory or FromFile. OpenDescription assigns the result to the shared
 * CDescriptionTreeVM.Instance, so each test replaces that singleton's model before using it. Files
 * are written to a per-instance temp folder removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using ConfigurationFileManager.Models;
using ConfigurationFileManager.Models.Description;
using ConfigurationFileManager.Models.Solar;
using ConfigurationFileManager.Utils;
using ConfigurationFileManager.ViewModels;
using ConfigurationFileManager.ViewModels.Description;
using Xunit;

// Under Mono there is no WPF, so what loads App (validation, CMainVM and its modes) or a WPF type
// (CModalDlgVM, the remove command) can't run here; these tests go through the classes below it.
public class ConfigurationFileManagerTests : IDisposable
{
    /// <summary>
    /// In the file, A10 comes before A2, and A2 holds the nested A2.1. This shows the view model's
    /// numeric sort against the saved file order.
    /// </summary>
    private const string DescriptionXml =
        "<DescriptionTool MinToolVer=\"1301\">" +
        "<Description Code=\"A10\"><ShortText>Pump</ShortText></Description>" +
        "<Description Code=\"A2\"><ShortText>Valve</ShortText>" +
        "<Description Code=\"A2.1\"><ShortText>Wheel</ShortText><LongText>hand wheel</LongText></Description>" +
        "</Description></DescriptionTool>";

    private const string SolarXml =
        "<SolarComputer Version=\"131\" Format=\"121\" Application=\"MRV\">" +
        "<Discipline><Description>Ventilation</Description><Id>1</Id>" +
        "<Category><Description>Ducts</Description><Code>D</Code>" +
        "<SubCategory><Description>Round</Description><Code>R</Code></SubCategory></Category>" +
        "</Discipline></SolarComputer>";

    private readonly string dir = Path.Combine(Path.GetTempPath(), "cfm-tests-" + Guid.NewGuid().ToString("N"));

    public ConfigurationFileManagerTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private string Write(string name, string content)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// Casts every item to CTreeItemVM; an item of another type would throw here.
    /// </summary>
    private static string[] Codes(System.Collections.Generic.IEnumerable<ITreeItemVM> items)
    {
        return items.Cast<CTreeItemVM>().Select(i => i.Code).ToArray();
    }

    private static CDescriptionTreeVM OpenDescription(string path)
    {
        bool read;
        IXmlObjectTree tree = CObjectTreeFactory.CreateFromXml(path, out read);
        Assert.True(read);
        // The view model is a singleton, so this replaces whatever model an earlier test left in
        // it.
        CDescriptionTreeVM.Instance.Model = (CDescriptionTree)tree;
        return CDescriptionTreeVM.Instance;
    }

    [Fact]
    public void OpenDescriptionFile_ShowsTreeSortedByNumber()
    {
        CDescriptionTreeVM vm = OpenDescription(Write("codes.mcd", DescriptionXml));

        // Sorted by number, A2 comes before A10; an ordinal sort would give A10 first because '1'
        // < '2'.
        Assert.Equal(new[] { "A2", "A10" }, Codes(vm.Items));
        Assert.Equal(new[] { "A2.1" }, Codes(((CTreeItemVM)vm.Items[0]).Nodes));
        Assert.False(vm.ShowStartTip);
        // With true the search reaches nested codes such as A2.1.
        Assert.Equal("hand wheel", ((CDescriptionTreeItemVM)vm.FindTreeItemByCode("A2.1", true)).LongText);
    }

    [Fact]
    public void AddEditRemoveCodes_UpdateTreeAndModel()
    {
        CDescriptionTreeVM vm = OpenDescription(Write("codes.mcd", DescriptionXml));
        var valve = (CDescriptionTreeItemVM)vm.FindTreeItemByCode("A2", false);
        // Remove can run only once an item is selected.
        Assert.False(vm.RemoveCmd.CanExecute(null));
        valve.IsSelected = true;
        Assert.Same(valve, vm.SelectedDescription);
        Assert.True(vm.RemoveCmd.CanExecute(null));

        // Add: the new child takes its parent's code as prefix.
        new CDescription(valve.Desc, ".2", "Seal", "", true);
        // The new child is already in the model, but the view's Nodes show it only after
        // RefreshNodes.
        valve.RefreshNodes();
        Assert.Equal(new[] { "A2.1", "A2.2" }, Codes(valve.Nodes));

        // Edit: a taken code is refused; a new code carries over to the children.
        Assert.False(valve.IsValidCode("A10"));
        Assert.True(valve.IsValidCode("B2"));
        // IsValidCode only checks; the code stays A2 until UpdateInfo.
        Assert.Equal("A2", valve.Code);
        valve.UpdateInfo("B2", "Gate valve", "long");
        // The renamed item keeps its place ahead of A10. Its children A2.1 and A2.2 become B2.1
        // and B2.2.
        Assert.Equal(new[] { "B2", "A10" }, Codes(vm.Items));
        Assert.NotNull(vm.FindTreeItemByCode("B2.2", true));
        Assert.Equal("Gate valve", vm.Model.Descriptions.Single(d => d.Code == "B2").ShortText);

        // Remove: a nested code leaves the model.
        Assert.True(vm.Model.RemoveObject(new CDescription { Code = "B2.1" }));
        Assert.Equal(0, vm.ItemCountByCode("B2.1"));
        Assert.False(vm.Model.RemoveObject(new CDescription { Code = "B2.1" }));
    }

    [Fact]
    public void FilterCodes_KeepsParentsOfMatches()
    {
        CDescriptionTreeVM vm = OpenDescription(Write("codes.mcd", DescriptionXml));
        var pump = (CTreeItemVM)vm.FindTreeItemByCode("A10", false);
        var valve = (CTreeItemVM)vm.FindTreeItemByCode("A2", false);

        // "WHEEL" matches A2.1's text "Wheel" regardless of case. A2 stays visible as the match's
        // parent, and A10 is hidden.
        vm.ApplyFilter("WHEEL");
        Assert.False(pump.Visible);
        Assert.True(valve.Visible);
        Assert.True(((CTreeItemVM)valve.Nodes[0]).Visible);

        // "a1" matches the code A10 regardless of case. The call returns 1 and makes the item
        // visible again.
        Assert.Equal(1, pump.ApplyFilter("a1"));
        Assert.True(pump.Visible);
    }

    [Fact]
    public void SaveDescriptionFile_ReadsBackTheSameTree()
    {
        bool read;
        // The file states MinToolVer 1200; after saving and reading back it is 1301.
        CDescriptionTree tree = CDescriptionTree.FromFile(Write("codes.mcd", DescriptionXml.Replace("1301", "1200")), out read);
        tree.Flags = new CXmlFlags { CodeUsesFullPathFlag = true };
        string saved = Path.Combine(dir, "saved.mcd");

        Assert.True(tree.SaveToFile(saved));
        CDescriptionTree back = CDescriptionTree.FromFile(saved, out read);

        Assert.True(read);
        Assert.Equal("1301", back.MinToolVer);
        Assert.True(back.Flags.CodeUsesFullPathFlag);
        // The saved file keeps the original order A10, A2; only the view model sorts.
        Assert.Equal(new[] { "A10", "A2" }, back.Descriptions.Select(d => d.Code).ToArray());
        CDescription wheel = back.Descriptions[1].Descriptions.Single();
        Assert.Equal(new[] { "A2.1", "Wheel", "hand wheel" }, new[] { wheel.Code, wheel.ShortText, wheel.LongText });
    }

    [Fact]
    public void ReadFile_MissingGivesNewTreeAndUnreadableThrows()
    {
        bool read;
        // A missing file is not an error: read is false and a new empty tree with MinToolVer 1301
        // is returned.
        CDescriptionTree fresh = CDescriptionTree.FromFile(Path.Combine(dir, "none.mcd"), out read);
        Assert.False(read);
        Assert.Equal("1301", fresh.MinToolVer);
        Assert.Empty(fresh.Items);

        Assert.Throws<InvalidOperationException>(() => CDescriptionTree.FromFile(Write("bad.mcd", "<Other/>"), out read));
        // The solar content that loads from a .mrs file throws here when read from a file named
        // .mcd.
        Assert.Throws<InvalidOperationException>(() => CSolarCodeTree.FromFile(Write("codes.mcd", SolarXml), out read));
        Assert.False(read);
    }

    [Fact]
    public void TreeFactory_ChoosesTheTreeByExtension()
    {
        bool read;
        Assert.IsType<CDescriptionTree>(CObjectTreeFactory.CreateFromXml(Write("a.mcd", DescriptionXml), out read));
        Assert.IsType<CSolarCodeTree>(CObjectTreeFactory.CreateFromXml(Write("b.mrs", SolarXml), out read));
        Assert.True(read);
        // Extensions are matched case-sensitively: .MCD and .xml give null, and read is false.
        Assert.Null(CObjectTreeFactory.CreateFromXml(Write("c.MCD", DescriptionXml), out read));
        Assert.Null(CObjectTreeFactory.CreateFromXml(Write("d.xml", DescriptionXml), out read));
        Assert.False(read);
    }

    [Fact]
    public void SolarFile_OpenEditSaveRound()
    {
        bool read;
        var tree = (CSolarCodeTree)CObjectTreeFactory.CreateFromXml(Write("codes.mrs", SolarXml), out read);
        CSolarDiscipline ventilation = tree.Disciplines.Single();
        CSolarCategory ducts = ventilation.Categories.Single();

        // The constructor adds the new category to ventilation; it is saved as "Fans" after "Air
        // ducts".
        new CSolarCategory(ventilation, "F", "Fans");
        ducts.Description = "Air ducts";
        // A discipline is refused as a child of a discipline, and removing an item from itself
        // throws ArgumentException.
        Assert.False(ventilation.AddChild(new CSolarDiscipline("9", "x")));
        Assert.True(tree.RemoveObject(ducts.SubCategories.Single()));
        Assert.Throws<ArgumentException>(() => ventilation.Remove(ventilation));

        string saved = Path.Combine(dir, "saved.mrs");
        Assert.True(tree.SaveToFile(saved));
        CSolarCodeTree back = CSolarCodeTree.FromFile(saved, out read);

        Assert.Equal("131", back.Version);
        Assert.Equal(new[] { "Air ducts", "Fans" }, back.Disciplines.Single().Categories.Select(c => c.Description).ToArray());
        Assert.Empty(back.Disciplines.Single().Categories[0].SubCategories);
    }

    [Fact]
    public void LastFileName_IsWrittenToAndReadFromTheRegistry()
    {
        const string key = "HKEY_CURRENT_USER\\Software\\Northwind Tools\\ConfigurationFileManager";
        string before = null;
        // The current value is saved first so that the finally block can restore it, or write an
        // empty string if none existed.
        bool had = CRegistry.ReadStringFromRegistry(key, "configurationFileName", ref before);
        try
        {
            CRegistry.WriteStringToRegistry(key, "configurationFileName", "/data/codes.mcd");
            string value = string.Empty;
            Assert.True(CRegistry.ReadStringFromRegistry(key, "configurationFileName", ref value));
            Assert.Equal("/data/codes.mcd", value);

            string unchanged = "kept";
            // A missing value returns false and leaves the ref argument as it was.
            Assert.False(CRegistry.ReadStringFromRegistry(key, "noSuchValue", ref unchanged));
            Assert.Equal("kept", unchanged);
        }
        finally
        {
            CRegistry.WriteStringToRegistry(key, "configurationFileName", had ? before : string.Empty);
        }
    }
}
