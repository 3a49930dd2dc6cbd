// Stand-in for the AutoCAD host: runs a plug-in assembly against the AutoCAD API stand-in (stubs/AcMgd).
//   mono AcadHost.exe <plug-in assembly> [--command NAME] [--drawing <file>] [--answers <file>]
// Loads the assembly, opens the drawing (the stand-in's XML form; a new default drawing when the file
// doesn't exist or none is named), runs each IExtensionApplication.Initialize, lists the commands
// ([CommandMethod] methods of every class that holds them, CommandClass or not) and, when a command is
// named, runs it with the editor answering from the answers file (one answer a line), then the command
// strings it queued (QSAVE saves the drawing; others run as plug-in commands), and saves the drawing back.
// Exit code: 0 done, 1 bad arguments or unknown command, 2 the command threw.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AcadStandIn;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    public static class Program
    {
        private static readonly Dictionary<Tuple<Document, Type>, object> commandObjects = new Dictionary<Tuple<Document, Type>, object>();

        public static int Main(string[] args)
        {
            string plugin = null, command = null, drawing = null, answers = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--command" when i + 1 < args.Length: command = args[++i]; break;
                    case "--drawing" when i + 1 < args.Length: drawing = args[++i]; break;
                    case "--answers" when i + 1 < args.Length: answers = args[++i]; break;
                    default:
                        if (plugin != null || args[i].StartsWith("--")) return Usage();
                        plugin = args[i];
                        break;
                }
            }
            if (plugin == null) return Usage();

            // Windows gives every program %LocalAppData%, where plug-ins keep their per-user files.
            if (Environment.GetEnvironmentVariable("LocalAppData") == null)
                Environment.SetEnvironmentVariable("LocalAppData", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(plugin));
            Document document = Host.OpenDrawing(drawing);
            if (answers != null)
                foreach (string line in File.ReadAllLines(answers)) Host.Answers.Enqueue(line);

            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e)
            {
                // Types that name a missing assembly (here: WPF) in their definition cannot load; they are skipped.
                types = e.Types.Where(t => t != null).ToArray();
                foreach (System.Exception x in e.LoaderExceptions.Where(x => x != null))
                    Console.WriteLine("a type of the plug-in skipped: " + x.Message);
            }

            foreach (Type t in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                Console.WriteLine("Initialize " + t.FullName);
                ((IExtensionApplication)Activator.CreateInstance(t, true)).Initialize();
            }

            var commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (Type t in types)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    // Reading a method's attributes resolves its signature; one that names a type of a missing
                    // assembly (here: WPF) can't be read, nor be a command (a command takes and returns nothing).
                    object[] marks;
                    try { marks = m.GetCustomAttributes(typeof(CommandMethodAttribute), false); }
                    catch (FileNotFoundException) { continue; }
                    foreach (CommandMethodAttribute a in marks)
                    {
                        Console.WriteLine("command " + a.GlobalName + " (" + t.FullName + "." + m.Name + ")");
                        commands[a.GlobalName] = m;
                    }
                }

            if (command == null) return 0;
            int result = Run(command, commands);
            for (string queued; result == 0 && (queued = NextQueued()) != null;)
                foreach (string name in queued.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string bare = name.TrimStart('.', '_');
                    if (bare.Equals("QSAVE", StringComparison.OrdinalIgnoreCase))
                        Save(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
                    else
                        result = Run(name, commands);
                }
            if (drawing != null)
            {
                document.Database.SaveAs(drawing, DwgVersion.Current);
                Console.WriteLine("saved " + drawing);
            }
            return result;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: mono AcadHost.exe <plug-in assembly> [--command NAME] [--drawing <file>] [--answers <file>]");
            return 1;
        }

        private static string NextQueued()
        {
            Document active = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            return active == null ? null : Host.NextQueuedCommand(active);
        }

        private static void Save(Document document)
        {
            if (document == null) return;
            document.Database.SaveAs(document.Name, DwgVersion.Current);
            Console.WriteLine("saved " + document.Name);
        }

        /// <summary>Runs a command by name (a leading "_" or "." may be left out or added) in the active document.</summary>
        private static int Run(string name, Dictionary<string, MethodInfo> commands)
        {
            if (!commands.TryGetValue(name, out MethodInfo method))
                method = commands.FirstOrDefault(c => c.Key.TrimStart('.', '_').Equals(name.TrimStart('.', '_'), StringComparison.OrdinalIgnoreCase)).Value;
            if (method == null)
            {
                Console.WriteLine("Unknown command \"" + name + "\".");
                return 1;
            }
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Console.WriteLine("Command: " + name);
            Host.SetCommandInProgress(document, name.TrimStart('.', '_').ToUpperInvariant());
            try
            {
                // Instance commands run on one object of their class per document.
                object target = null;
                var key = Tuple.Create(document, method.DeclaringType);
                if (!method.IsStatic && !commandObjects.TryGetValue(key, out target))
                    commandObjects[key] = target = Activator.CreateInstance(method.DeclaringType, true);
                method.Invoke(target, null);
                return 0;
            }
            catch (System.Exception e)
            {
                System.Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("Command " + name + " failed: " + inner);
                return 2;
            }
            finally
            {
                Host.SetCommandInProgress(document, null);
            }
        }
    }
}
