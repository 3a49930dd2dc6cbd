/*
 * Chooses between the current document and linked documents.
 */
namespace DalneNex.Connect.Revit.ELTEZA {
    public enum DocumentSelection { Current, Linked }
}
