/*
 * Holds an object ID and a set of changed object IDs; both start null, since nothing here creates
 * the set.
 */
using System.Collections.Generic;
namespace BrabeRex
{
    public class RegenData
    {
        private string _objectID;
        private HashSet<string> _changedObjectIds;

        public string ObjectID
        {
            get { return _objectID; }
            set { _objectID = value; }
        }

        public HashSet<string> ChangedObjectIds
        {
            get { return _changedObjectIds; }
            set { _changedObjectIds = value; }
        }
    }

}
