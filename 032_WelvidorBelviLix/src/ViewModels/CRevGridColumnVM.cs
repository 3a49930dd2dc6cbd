/*
 * Holds the bindable settings of one grid column: four header texts, two source strings, two cell
 * colours, a role number and three flags. The parameterless constructor sets every property to a
 * defined default: empty strings, transparent colours, zero and false. The other constructors
 * chain to it and then overwrite only what they are given. As a result, properties left unset
 * never start out null. Each property is read and written through the base class's
 * PropertyValue/SetPropertyValue, keyed by a lambda naming that property.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Linq.Expressions;
using System.Windows.Media;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for a grid column.
    /// </summary>
    public class CRevGridColumnVM : VMBase
    {

        /// <summary>
        /// Called first by both other constructors, so their arguments are applied over these
        /// defaults.
        /// </summary>
        public CRevGridColumnVM()
        {
            HeaderText1 = string.Empty;
            HeaderText2 = string.Empty;
            HeaderText3 = string.Empty;
            HeaderText4 = string.Empty;
            Source1 = string.Empty;
            Source2 = string.Empty;
            // Transparent keeps an uncoloured cell from showing a colour of its own.
            CellColor1 = Colors.Transparent;
            CellColor2 = Colors.Transparent;
            Role = 0;
            CellComparisonHiglight = false;
            IsChecked = false;
            UseImageTemplate = false;
        }

        /// <summary>
        /// HeaderText2 to HeaderText4 and Source2 keep their empty defaults.
        /// </summary>
        public CRevGridColumnVM(string header, string source) : this()
        {
            HeaderText1 = header;

            Source1 = source;
        }

        /// <summary>
        /// Sets the first header and source through the two-argument constructor, then adds the
        /// second source.
        /// </summary>
        public CRevGridColumnVM(string header, string source1, string source2) : this(header, source1)
        {
            Source2 = source2;
        }

        public string HeaderText1
        {
            get { return PropertyValue(() => HeaderText1); }
            set { SetPropertyValue(() => HeaderText1, value); }
        }

        public string HeaderText2
        {
            get { return PropertyValue(() => HeaderText2); }
            set { SetPropertyValue(() => HeaderText2, value); }
        }

        public string HeaderText3
        {
            get { return PropertyValue(() => HeaderText3); }
            set { SetPropertyValue(() => HeaderText3, value); }
        }

        public string HeaderText4
        {
            get { return PropertyValue(() => HeaderText4); }
            set { SetPropertyValue(() => HeaderText4, value); }
        }

        public string Source1
        {
            get { return PropertyValue(() => Source1); }
            set { SetPropertyValue(() => Source1, value); }
        }

        public string Source2
        {
            get { return PropertyValue(() => Source2); }
            set { SetPropertyValue(() => Source2, value); }
        }

        public int Role
        {
            get { return PropertyValue(() => Role); }
            set { SetPropertyValue(() => Role, value); }
        }

        public bool IsChecked
        {
            get { return PropertyValue(() => IsChecked); }
            set { SetPropertyValue(() => IsChecked, value); }
        }

        public bool UseImageTemplate
        {
            get { return PropertyValue(() => UseImageTemplate); }
            set { SetPropertyValue(() => UseImageTemplate, value); }
        }

        public Color CellColor1
        {
            get { return PropertyValue(() => CellColor1); }
            set { SetPropertyValue(() => CellColor1, value); }
        }

        public Color CellColor2
        {
            get { return PropertyValue(() => CellColor2); }
            set { SetPropertyValue(() => CellColor2, value); }
        }

        public bool CellComparisonHiglight
        {
            get { return PropertyValue(() => CellComparisonHiglight); }
            set { SetPropertyValue(() => CellComparisonHiglight, value); }
        }
    }
}
