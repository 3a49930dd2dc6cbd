using System.Collections.Generic;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Base defect exception
    /// </summary>
    public class DefectException : System.Exception
    {
        /// <summary>
        /// The list starts empty, but the constructor and setter can replace it with null.
        /// </summary>
        private List<Defect> defects = new List<Defect>();

        /// <summary>
        /// Gets/Sets the defects
        /// </summary>
        public List<Defect> Defects
        {
            get { return defects; }
            set { defects = value; }
        }

        /// <summary>
        /// Describes a defect
        /// </summary>
        /// <param name="defects">List of defects</param>
        public DefectException(List<Defect> defects)
        {
            this.defects = defects;
        }
    }
}
