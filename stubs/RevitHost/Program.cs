// Host runner standing in for Revit: it does Revit's part and no more. It loads an add-in assembly,
// calls each IExternalApplication.OnStartup with the stand-in UIControlledApplication (the ribbon it
// builds is printed as it is made), and, when a command is named, reads a model file into a stand-in
// Document, runs the command's Execute and prints the Result, the message and what changed.
// Given an .addin manifest instead of an assembly, it starts only the applications the manifest
// names, as Revit does; several add-ins (assemblies or manifests) are all started in one session, in
// the order given, as Revit loads every add-in; a command is looked for in the first add-in's
// assembly, then in those loaded. Several commands run one after the other on the same document, as
// the user clicks one button after another: each --command takes the --select, --pick and --dialog given after it.
// A modal message box is answered with its first button (OK, or Yes), as no one sits at the screen;
// a WPF dialog or an add-in's own modal form is answered from --dialog (ok or cancel, one a dialog, in order), as picks are,
// a form with no answer left with its first button.
//
//   mono RevitHost.exe <add-in assembly or .addin> [<another add-in> ...] [--model <model file>] [--command <full class name> [--select <ids>] [--pick <ids>] [--dialog ok,cancel,...]] ...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        private static bool commandRunning;

        public static int Main(string[] args)
        {
            if (args.Length == 0 || args[0].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: RevitHost.exe <add-in assembly> [<another add-in> ...] [--model <model file>] [--command <full class name> [--select <id,id,...>] [--pick <id,id,...>] [--dialog ok,cancel,...]] ...");
                return 2;
            }
            var addins = args.TakeWhile(a => !a.StartsWith("--")).Select(Path.GetFullPath).ToList();
            string model = null;
            // a click each: the command, the selection, the picks and the answers given with it
            var clicks = new List<Dictionary<string, string>> { new Dictionary<string, string>() };
            for (int i = addins.Count; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--model") model = args[i + 1];
                else if (new[] { "--command", "--pick", "--dialog", "--select" }.Contains(args[i]))
                {
                    if (args[i] == "--command" && clicks.Last().ContainsKey("--command")) clicks.Add(new Dictionary<string, string>());
                    clicks.Last()[args[i]] = args[i + 1];
                }
                else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
            }
            // an add-in's references are looked for beside it, then beside the others
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var file = addins.Select(a => Path.Combine(Path.GetDirectoryName(a), new AssemblyName(e.Name).Name + ".dll")).FirstOrDefault(File.Exists);
                return file != null ? Assembly.LoadFrom(file) : null;
            };

            var application = new Application();
            var uiApplication = new UIApplication(application);
            var controlled = new UIControlledApplication(uiApplication);
            var started = new List<IExternalApplication>();
            Assembly assembly = null;
            var types = new List<Type>();
            foreach (var path in addins)
            {
                var addin = path;
                List<string> named = null;
                var addInIds = new Dictionary<string, AddInId>();
                if (addin.EndsWith(".addin", StringComparison.OrdinalIgnoreCase))
                {
                    var entries = System.Xml.Linq.XDocument.Load(addin).Descendants("AddIn").ToList();
                    named = entries.Where(e => (string)e.Attribute("Type") == "Application").Select(e => (string)e.Element("FullClassName")).ToList();
                    foreach (var e in entries.Where(e => Guid.TryParse((string)e.Element("AddInId"), out _)))
                        addInIds[(string)e.Element("FullClassName")] = new AddInId(Guid.Parse((string)e.Element("AddInId")));
                    addin = Path.Combine(Path.GetDirectoryName(addin), (string)entries.First().Element("Assembly"));
                }
                var loaded = Assembly.LoadFrom(addin);
                var loadedTypes = LoadableTypes(loaded).ToList();
                if (assembly == null) assembly = loaded;
                types.AddRange(loadedTypes);
                // the manifest's names first: a type it doesn't name is not loaded (its fields may need what the host lacks)
                foreach (var t in loadedTypes.Where(t => (named == null || named.Contains(t.FullName))
                    && typeof(IExternalApplication).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    Console.WriteLine("OnStartup " + t.FullName);
                    // Revit runs each application's OnStartup under its manifest's add-in id
                    application.ActiveAddInId = addInIds.TryGetValue(t.FullName, out var addInId) ? addInId : null;
                    var app = (IExternalApplication)Activator.CreateInstance(t);
                    Console.WriteLine("OnStartup result: " + Run(() => app.OnStartup(controlled)));
                    started.Add(app);
                }
            }

            application.RaiseInitialized();
            int exit = 0;
            Document document = null;
            foreach (var click in clicks.Where(c => c.ContainsKey("--command")))
            {
                string command = click["--command"];
                click.TryGetValue("--pick", out var picks);
                click.TryGetValue("--dialog", out var dialogs);
                click.TryGetValue("--select", out var selection);
                var type = assembly.GetType(command) ?? types.FirstOrDefault(t => t.FullName == command)
                    ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(command)).FirstOrDefault(t => t != null);
                if (type == null || !typeof(IExternalCommand).IsAssignableFrom(type))
                {
                    Console.Error.WriteLine("no IExternalCommand named " + command + " in " + assembly.GetName().Name);
                    return 2;
                }
                if (document == null)
                {
                    document = model != null ? ModelFile.Load(application, model) : application.Open(null);
                    // Revit opens the model and shows its active view (ViewActivated) before a command runs
                    uiApplication.Activate(document);
                }
                int changed = document.Changes.Count;
                // what the user has selected when clicking the button
                if (selection != null)
                    uiApplication.ActiveUIDocument.Selection.SetElementIds(selection.Split(',').Select(id => new ElementId(long.Parse(id))).ToList());
                Autodesk.Revit.UI.Selection.Selection.Picks.Clear();
                if (picks != null)
                    foreach (var id in picks.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        Autodesk.Revit.UI.Selection.Selection.Picks.Enqueue(new ElementId(long.Parse(id)));
                AnswerDialogs(dialogs);
                commandRunning = true;
                // Revit is idle before the user clicks: it raises Idling (add-ins apply what came in since their start),
                // again while a handler asks for it without delay (for at most ten seconds)
                Run(() =>
                {
                    var idle = System.Diagnostics.Stopwatch.StartNew();
                    while (uiApplication.RaiseIdling() && idle.Elapsed.TotalSeconds < 10)
                        System.Threading.Thread.Sleep(50);
                    return Result.Succeeded;
                });
                var data = new ExternalCommandData(uiApplication);
                var cmd = (IExternalCommand)Activator.CreateInstance(type);
                string message = "";
                var elements = new ElementSet();
                var automatic = type.GetCustomAttribute<TransactionAttribute>()?.Mode == TransactionMode.Automatic;
                Console.WriteLine("Execute " + type.FullName);
                var result = Run(() =>
                {
                    if (!automatic) return cmd.Execute(data, ref message, elements);
                    using (var t = new Transaction(document, type.Name))
                    {
                        t.Start();
                        var r = cmd.Execute(data, ref message, elements);
                        if (r == Result.Succeeded) t.Commit(); else t.RollBack();
                        return r;
                    }
                });
                // Revit goes idle after a command: it raises Idling and runs the external events raised meanwhile
                ExternalEvent.application = uiApplication;
                Run(() => { uiApplication.RaiseIdling(); ExternalEvent.RunPending(); return Result.Succeeded; });
                commandRunning = false;
                Console.WriteLine("Result: " + result);
                if (!string.IsNullOrEmpty(message)) Console.WriteLine("Message: " + message);
                foreach (Element e in elements) Console.WriteLine("Element: " + e.Id + " " + e.Name);
                var changes = document.Changes.Skip(changed).ToList();
                Console.WriteLine("Changes: " + changes.Count);
                foreach (var change in changes) Console.WriteLine("  " + change);
                exit = result == Result.Succeeded ? exit : 1;
            }
            uiApplication.RaiseApplicationClosing();
            foreach (var app in started) Run(() => app.OnShutdown(controlled));
            return exit;
        }

        /// <summary>Message boxes and the framework's folder and file choosers get their first button (a folder chooser the current folder); WPF dialogs and the add-ins' own modal
        /// forms the answers given, in order, through the answer queue of the WPF stand-in's Window (Mono has no WPF: the stand-in is the one
        /// loaded); a form with no answer left gets its first button.</summary>
        public static void AnswerDialogs(string dialogs)
        {
            var answers = Type.GetType("System.Windows.Window, PresentationFramework")?.GetField("Answers")?.GetValue(null) as Queue<bool?> ?? new Queue<bool?>();
            System.Windows.Forms.Application.Idle += (s, e) =>
            {
                foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal && f.DialogResult == System.Windows.Forms.DialogResult.None).ToList())
                {
                    if (box.GetType().Assembly != typeof(System.Windows.Forms.Form).Assembly)
                    {
                        // while the runner's command runs (a test's own form is the test's to answer)
                        if (commandRunning) AnswerForm(box, answers.Count > 0 ? answers.Dequeue() : null);
                        continue;
                    }
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);
                    Console.WriteLine("message box: " + box.Text + ": " + text);
                    // a folder chooser with no folder chosen yet: the user takes the folder the runner was started in
                    if (box.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) is System.Windows.Forms.FolderBrowserDialog folder && string.IsNullOrEmpty(folder.SelectedPath))
                        folder.SelectedPath = Environment.CurrentDirectory;
                    var first = box.Controls.OfType<System.Windows.Forms.Button>().OrderBy(b => b.TabIndex).FirstOrDefault();
                    if (first != null) first.PerformClick(); else box.Close();
                }
            };
            answers.Clear();
            if (dialogs == null) return;
            foreach (var answer in dialogs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                answers.Enqueue(answer.Trim().Equals("ok", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>An add-in's own form: cancel closes it as its Cancel button or close box does; ok, or no answer, takes the first choice
        /// of each group left without one (as the user who takes what is offered first) and presses its accept button, else its first button.</summary>
        private static void AnswerForm(System.Windows.Forms.Form form, bool? ok)
        {
            Console.WriteLine("dialog: " + form.Text + (ok == false ? ": cancel" : ": ok"));
            if (ok == false)
            {
                if (form.CancelButton is System.Windows.Forms.Button cancel) cancel.PerformClick(); else form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            var controls = AllControls(form).ToList();
            foreach (var group in controls.OfType<System.Windows.Forms.RadioButton>().GroupBy(r => r.Parent).Where(g => !g.Any(r => r.Checked)))
                group.OrderBy(r => r.TabIndex).First().Checked = true;
            var button = form.AcceptButton as System.Windows.Forms.Button ?? controls.OfType<System.Windows.Forms.Button>().OrderBy(b => b.TabIndex).FirstOrDefault();
            if (button != null) button.PerformClick(); else form.Close();
        }

        private static IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control parent) =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

        private static Result Run(Func<Result> call)
        {
            try { return call(); }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + (e.InnerException ?? e));
                return Result.Failed;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e)
            {
                foreach (var le in e.LoaderExceptions.Take(3)) Console.Error.WriteLine("load: " + le.Message);
                return e.Types.Where(t => t != null);
            }
        }
    }
}
