using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel
{
    /// <summary>
    /// This class will be used for as a holder class for the result survived after the conversion of the neutral file
    /// data into internal model.
    /// </summary>
    class ConversionResult
    {
        /// <summary>
        /// Each list stays null until a caller assigns it, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<Component> linkedComponents;

        public List<Component> LinkedComponents 
        { 
            get { return linkedComponents; } 
            set { linkedComponents = value; }
        }

        private List<Component> sourceComponents;

        public List<Component> SourceComponents 
        { 
            get { return sourceComponents; } 
            set { sourceComponents = value; }
        }
        

        /// <summary>
        /// Busbar links kept as pairs rather than on the components themselves, so one component
        /// can appear in several entries.
        /// </summary>
        private List<BusbarComponentAssociation> associatedComponents;

        public List<BusbarComponentAssociation> AssociatedComponents 
        { 
            get { return associatedComponents; } 
            set { associatedComponents = value; }
        }

        private ProjectProperties projectProperties;

        public ProjectProperties ProjectProperties 
        { 
            get { return projectProperties; } 
            set { projectProperties = value; }
        }
    }
}
