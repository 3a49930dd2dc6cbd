/*
 * Defines the Revit parameter names that ELTEZA products are written with; ProductInstaller maps
 * its data keys onto these constants.
 */
namespace DalneNex.Connect.Revit.ELTEZA
{
    public class ParameterNames
    {
        public const string ProductCode = "ELTEZA product";
        public const string ProductDetail = "ELTEZA firestop detail";
        public const string Volume = "ELTEZA product volume";
        public const string Length = "ELTEZA product length";
        public const string Area = "ELTEZA product area";
        public const string Amount = "ELTEZA product amount";
    }
}
