using Autodesk.Revit.UI;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// The help a ribbon button opens (F1): its kind and path; without a path there is none.
    /// </summary>
    public class ButtonHelp
    {
        public ContextualHelpType Type { get; set; }

        public string Path { get; set; }

        public bool IsValid() => !string.IsNullOrEmpty(Path);
    }
}
