/*
 * Pairs a Revit document with a dataset operation id; both values are set by the constructor and
 * exposed through properties with private setters.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Project
{
    public struct DatasetOperation
    {
        public DatasetOperation( Document doc, DatasetOperationId id )
        {
            Id = id; 
            Document = doc;
        }

        public DatasetOperationId Id
        {
            get;
            private set;
        }

        public Document Document
        {
            get;
            private set;
        }
    }
}
