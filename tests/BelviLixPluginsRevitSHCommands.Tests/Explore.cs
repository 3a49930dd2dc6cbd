using System.IO;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class Explore
    {
        [Fact]
        public void Run()
        {
            using (var revit = new Revit(33))
            {
                string model = File.ReadAllText("/tmp/shx/model.txt"); System.IO.Directory.CreateDirectory(revit.Root);
                foreach (var line in File.ReadAllLines("/tmp/shx/jobs.txt"))
                {
                    var f = line.Split('|');
                    if (f[0].StartsWith("#")) continue;
                    File.AppendAllText("/tmp/shx/out.txt", "=== " + line + "\n" + revit.Run(f[0], model, f.Length > 1 && f[1] != "" ? f[1] : null, f.Length > 2 ? f[2] : null) + "\n");
                }
            }
        }
    }
}
