/*
 * Holds one pairing of a component with the busbar component it is associated with, plus a flag
 * recording whether the pair was already added and a reference string. It is a plain mutable
 * holder with no logic of its own.
 */
namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel
{
    class BusbarComponentAssociation
    {
        private Component component;

        public Component Component 
        { 
            get { return component; } 
            set { component = value; }
        }

        private Component associatedBusbar;

        public Component AssociatedBusbar 
        { 
            get { return associatedBusbar; } 
            set { associatedBusbar = value; }
        }

        private bool alreadyAdded;

        public bool AlreadyAdded 
        { 
            get { return alreadyAdded; } 
            set { alreadyAdded = value; }
        }

        private string referenceString;

        public string ReferenceString 
        { 
            get { return referenceString; } 
            set { referenceString = value; }
        }
    }
}
