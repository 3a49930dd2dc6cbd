using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Starts the add-in and runs its commands as the Revit stand-in does.</summary>
    public static class AddIn
    {
        /// <summary>Revit starts the add-in before any of its commands runs; so do the tests, once.</summary>
        static AddIn() => CommandUser.Start();

        public static Application NewApplication() => (Application)Activator.CreateInstance(typeof(Application), true);

        public static UIControlledApplication Controlled(Application application)
            => (UIControlledApplication)Activator.CreateInstance(typeof(UIControlledApplication), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new UIApplication(application) }, null);

        public static Document Load(string model)
            => RevitHost.ModelFile.Load(NewApplication(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", model));

        /// <summary>Runs the command on the document; returns its result and message.</summary>
        public static (Result result, string message) Run(IExternalCommand command, Document document)
        {
            var data = (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new UIDocument(document).Application }, null);
            string message = "";
            Result result = command.Execute(data, ref message, new ElementSet());
            return (result, message);
        }
    }
}
