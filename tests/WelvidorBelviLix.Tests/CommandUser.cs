using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

// The runs share the host's pick list, the dialogs' answers and the add-in's singletons: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WelvidorBelviLix.Tests
{
    /// <summary>What the user answers in the commands: the picks, as the runner's --pick list gives them.</summary>
    internal static class CommandUser
    {
        /// <summary>
        /// Starts the add-in as Revit does before its commands run, once in the test run (the start
        /// test may have done it); the session's tag updater is let go again for the start test.
        /// Under Mono the start may stop at its later steps (the batch manager's type scan meets WPF
        /// types Mono lacks); what the commands take from it comes before.
        /// </summary>
        public static void Start()
        {
            if (Welvidor.BelviLix.BelviLixforRevit.instance != null) return;
            var controlled = AddIn.Controlled(AddIn.NewApplication());
            var addIn = new Welvidor.BelviLix.BelviLixforRevit();
            try { addIn.OnStartup(controlled); }
            catch (TypeInitializationException) { }
            catch (FileNotFoundException) { }
            finally { addIn.OnShutdown(controlled); }
        }

        public static void Picks(params long[] ids)
        {
            var picks = (Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection).GetField("Picks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            picks.Clear();
            foreach (var id in ids) picks.Enqueue(new ElementId(id));
        }

        /// <summary>
        /// What the user does in the next dialog shown (the WPF stand-in's queue of answers): the
        /// action gets the window, its view model as its data context.
        /// </summary>
        public static void Answer(Action<System.Windows.Window> user)
        {
            var answers = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            answers.Clear();
            answers.Enqueue(user);
        }

        /// <summary>Runs the command from the user's document, with what the user has selected in it.</summary>
        public static (Result result, string message) Run(IExternalCommand command, UIDocument uiDocument)
        {
            var data = (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { uiDocument.Application }, null);
            string message = "";
            Result result = command.Execute(data, ref message, new ElementSet());
            return (result, message);
        }

        /// <summary>Connects the project to a file dataset, as the dataset tool leaves it.</summary>
        public static void ConnectDataset(Document document)
        {
            var file = Path.Combine(Path.GetTempPath(), "connected-dataset.mrv");
            File.WriteAllText(file, "");
            using (var t = new Transaction(document, "Dataset"))
            {
                t.Start();
                document.ProjectInformation.LookupParameter("Dataset_ReferenceString").Set(file);
                t.Commit();
            }
        }

        /// <summary>Sets a parameter of an element as the user would, in a transaction of its own.</summary>
        public static void Set(Document document, long id, BuiltInParameter parameter, double value)
        {
            using (var t = new Transaction(document, "Edit"))
            {
                t.Start();
                document.GetElement(new ElementId(id)).get_Parameter(parameter).Set(value);
                t.Commit();
            }
        }
    }
}
