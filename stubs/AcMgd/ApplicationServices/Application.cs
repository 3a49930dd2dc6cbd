// Stand-in for the AutoCAD .NET API (host not available here): the host application as the UI side names it; it hands on to Core.Application.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static System.Version Version => Core.Application.Version;

        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static bool? ShowModalWindow(System.Windows.Window window) => Core.Application.ShowModalWindow(window);
        public static void ShowModelessWindow(System.Windows.Window window) => Core.Application.ShowModelessWindow(window);
        public static void UpdateScreen() => Core.Application.UpdateScreen();

        /// <summary>No menus here: loading one only reports it.</summary>
        public static void LoadPartialMenu(string fileName) => System.Console.WriteLine("menu: " + fileName);
        public static void UnloadPartialMenu(string fileName) { }
    }
}
