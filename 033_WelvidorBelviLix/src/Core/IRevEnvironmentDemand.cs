using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// One thing a command needs from the model before it runs (a dataset, a view, ...).
    /// </summary>
    public interface IRevEnvironmentDemand
    {
        /// <summary>True when the document meets the demand; otherwise message tells why not.</summary>
        bool isMet(Document document, out string message);
    }
}
