/*
 * Holds the Revit button settings and groups them for the ribbon. Buttons that share a feature
 * group key go together. A button with no group key is grouped under its own feature key.
 */
using DalneNex.Connect.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Container class for UI configuration settings.
    /// </summary>
    public class RevitUISettings : UISettings
    {
        /// <summary>
        /// Creates an instance of <see cref="RevitUISettings"/>
        /// </summary>
        public RevitUISettings()
        {
            Buttons = new List<RevitButton>();
        }
        /// <summary>
        /// Button configuration settings.
        /// </summary>
        public List<RevitButton> Buttons
        {
            get;
            set;
        }

        public Dictionary<string, List<RevitButton>> GetButtonGroups()
        {
            // Each button's group key is FeatureGroupKey, or FeatureKey when FeatureGroupKey is
            // null. Duplicates are removed so that each group is built once.
            var featuesGroups = Buttons.ConvertAll(b => b.FeatureGroupKey ?? b.FeatureKey).Distinct().ToList();
            var groupdButtonFeatures = new Dictionary<string, List<RevitButton>>();
            foreach (var key in featuesGroups)
            {
                // Each group list keeps the buttons in their Buttons order. If a button has both
                // keys null, the key is null, and Dictionary.Add throws ArgumentNullException.
                groupdButtonFeatures.Add(key, new List<RevitButton>(Buttons.Where(b => (b.FeatureGroupKey ?? b.FeatureKey) == key)));
            }
            return groupdButtonFeatures;
        }
    }
}
