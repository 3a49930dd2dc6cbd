/*
 * Holds the riser diagram's symbol choices for one dialog: four CRevSymbolSelectionVM rows,
 * numbered 1 to 4, plus the chosen floor line style and wire type. The rfa name and preview
 * properties pass straight through to the rows, so each row object is the only store of those
 * values and this class raises no change notice for them. The line style and wire type lists are
 * kept as given, and the first item of each is preselected.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The riser diagram's symbol settings: the family (rfa) and preview of the main panel, sub
    /// panel, final panel and transformer symbols, the wire type and the floor line style. Each
    /// symbol row's button hands the row to the window's external UI callback, which picks the
    /// symbol from the dataset.
    /// </summary>
    public class RDSymbolSelectionVM : WindowVM
    {
        public RDSymbolSelectionVM(List<SimpleItemVM> lineStyles, List<SimpleItemVM> wireTypes)
        {
            LineStyles = lineStyles;
            WireTypes = wireTypes;
            // Each row gets its own number and a fixed English label, and its rfa name starts
            // empty.
            MainSymbol = new CRevSymbolSelectionVM(1, "Main panel", string.Empty);
            SubSymbol = new CRevSymbolSelectionVM(2, "Sub panel", string.Empty);
            FinalSymbol = new CRevSymbolSelectionVM(3, "Final panel", string.Empty);
            TransformerSymbol = new CRevSymbolSelectionVM(4, "Transformer", string.Empty);
            // An empty list leaves the selection and its text null.
            SelectedFloorLineType = lineStyles.FirstOrDefault();
            // The text is copied once here; later changes to the selection do not update it, nor
            // the reverse.
            SelectedFloorLineTypeText = SelectedFloorLineType?.Text1;
            SelectedWireType = wireTypes.FirstOrDefault();
            SelectedWireTypeText = SelectedWireType?.Text1;
        }

        public List<SimpleItemVM> LineStyles { get; }

        public List<SimpleItemVM> WireTypes { get; }

        public CRevSymbolSelectionVM MainSymbol { get; }

        public CRevSymbolSelectionVM SubSymbol { get; }

        public CRevSymbolSelectionVM FinalSymbol { get; }

        public CRevSymbolSelectionVM TransformerSymbol { get; }

        /// <summary>
        /// Notifies through the base class's property store, unlike the pass-through properties
        /// below.
        /// </summary>
        public SimpleItemVM SelectedFloorLineType
        {
            get => PropertyValue(() => SelectedFloorLineType);
            set => SetPropertyValue(() => SelectedFloorLineType, value);
        }

        public string SelectedFloorLineTypeText
        {
            get => PropertyValue(() => SelectedFloorLineTypeText);
            set => SetPropertyValue(() => SelectedFloorLineTypeText, value);
        }

        public SimpleItemVM SelectedWireType
        {
            get => PropertyValue(() => SelectedWireType);
            set => SetPropertyValue(() => SelectedWireType, value);
        }

        public string SelectedWireTypeText
        {
            get => PropertyValue(() => SelectedWireTypeText);
            set => SetPropertyValue(() => SelectedWireTypeText, value);
        }

        /// <summary>
        /// Reads and writes MainSymbol's text field, so setting the name here or on the row has the
        /// same effect.
        /// </summary>
        public string MainSymbolRfaName
        {
            get => MainSymbol.TextFieldValue;
            set => MainSymbol.TextFieldValue = value;
        }

        public string SubSymbolRfaName
        {
            get => SubSymbol.TextFieldValue;
            set => SubSymbol.TextFieldValue = value;
        }

        public string FinalSymbolRfaName
        {
            get => FinalSymbol.TextFieldValue;
            set => FinalSymbol.TextFieldValue = value;
        }

        public string TransformerSymbolRfaName
        {
            get => TransformerSymbol.TextFieldValue;
            set => TransformerSymbol.TextFieldValue = value;
        }

        /// <summary>
        /// Previews work the same way, through each row's PreviewImage.
        /// </summary>
        public Image MainSymbolPreview
        {
            get => MainSymbol.PreviewImage;
            set => MainSymbol.PreviewImage = value;
        }

        public Image SubSymbolPreview
        {
            get => SubSymbol.PreviewImage;
            set => SubSymbol.PreviewImage = value;
        }

        public Image FinalSymbolPreview
        {
            get => FinalSymbol.PreviewImage;
            set => FinalSymbol.PreviewImage = value;
        }

        public Image TransformerSymbolPreview
        {
            get => TransformerSymbol.PreviewImage;
            set => TransformerSymbol.PreviewImage = value;
        }
    }
}
