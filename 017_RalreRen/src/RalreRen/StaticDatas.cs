using Autodesk.Revit.DB;

namespace RalreRen
{
    /// <summary>
    /// What the element status ("MC Object Status") means for the clash and clearance checks.
    /// </summary>
    public class ObjectStatus
    {
        public bool isValid;
        public bool useInClashChecking;
        public bool useInClearanceAnalysis;
    }

    /// <summary>
    /// Looks up an element status of a document by its name.
    /// </summary>
    public interface IGetObjectStatus
    {
        ObjectStatus GetObjectStatus(Document doc, string status);
    }

    /// <summary>
    /// Data the add-in hands to the engine: the status lookup of the host's element statuses.
    /// </summary>
    public static class StaticDatas
    {
        public static IGetObjectStatus m_itfGetObjStatus;
    }
}
