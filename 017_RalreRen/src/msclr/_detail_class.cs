/*
 * Holds two static string fields: _safe_true takes its value from the nested dummy_struct's
 * readonly static field, and _safe_false stays null.
 */
using Autodesk.Revit.DB;

namespace msclr
{
    internal struct _detail_class
    {
        // to imitate C++ initonly assignment.
        public static string _safe_true = dummy_struct.dummy_string;
        public static string _safe_false = null;

        public struct dummy_struct
        {
            public readonly static string dummy_string = "";
        }
    }
}
