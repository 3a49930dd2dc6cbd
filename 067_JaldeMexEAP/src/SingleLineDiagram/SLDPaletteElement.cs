using Autodesk.AutoCAD.DatabaseServices;
using AcGsm = Autodesk.AutoCAD.GraphicsSystem;


namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Entity Defintion to hold palette element , and all RefCollectionEntry will have list of SLDPaletteElement
    /// </summary>
    public class SLDPaletteElement
    {
        /// <summary>
        /// All four strings start empty rather than null, so readers get an empty value for
        /// anything never set.
        /// </summary>
        private string _buttonImage = string.Empty;
        private string _toolTipImage = string.Empty;
        private string _toolTipName = string.Empty;
        private string _commandName = string.Empty;

        /// <summary>
        /// Gets or Sets _button Image property
        /// </summary>
        public string ButtonImage
        {
            get { return _buttonImage; }
            set { _buttonImage = value; }
        }

        /// <summary>
        /// Gets or Sets _toolTip Image property
        /// </summary>
        public string ToolTipImage
        {
            get { return _toolTipImage; }
            set { _toolTipImage = value; }
        }

        /// <summary>
        /// Gets or Sets Tooltip Name property
        /// </summary>
        public string ToolTipName
        {
            get { return _toolTipName; }
            set { _toolTipName = value; }
        }

        /// <summary>
        /// Gets or Sets Command name property
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }
    }
}
