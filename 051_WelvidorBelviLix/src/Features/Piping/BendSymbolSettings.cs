/*
 * Carries the settings for bend symbols and compares them by value: line style id, line weight,
 * pin flag, an update setting, a map of integer keys to diameters and a list of view ids. Equals
 * checks every property, using AreDictionariesEqual for the diameter map and an order-insensitive
 * check for the view ids. ParseFormattedString builds a diameter map from text made of bracketed
 * key:value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Features.Piping
{
    /// <summary>
    /// Class that wholds the bend symbol settings for BelviLix piping
    /// </summary>
    public class BendSymbolSettings
    {
        public BendSymbolSettings()
        {
            LineStyleUId = string.Empty;
            LineWeight = 4;
            IsPinSymbol = true;
            UpdateSettings = 1;
            Diameters = new Dictionary<int, double>() { { 0, 100 } };
            ViewUIds = new List<string>();
        }

        /// <summary>
        /// The dictionary and list references are stored as given, so later changes made through
        /// the caller's references show up in these settings and in Equals.
        /// </summary>
        public BendSymbolSettings(string lineStyleUId, int lineWeight, bool isPin, int updateSettings, IDictionary<int, double> diameters, IList<string> viewUIds)
        {
            LineStyleUId = lineStyleUId;
            LineWeight = lineWeight;
            IsPinSymbol = isPin;
            UpdateSettings = updateSettings;
            Diameters = diameters;
            ViewUIds = viewUIds;
        }

        /// <summary>
        /// Only LineStyleUId can be set from outside; every other property is fixed once a
        /// constructor has run.
        /// </summary>
        public string LineStyleUId { get; set;}
        public int LineWeight { get; private set; }
        public bool IsPinSymbol { get; private set; }
        public int UpdateSettings { get; private set; }
        public IDictionary<int, double> Diameters { get; private set; }
        public IList<string> ViewUIds { get; private set; }

        public override bool Equals(Object obj)
        {
            BendSymbolSettings otherSettings = obj as BendSymbolSettings;
            if (otherSettings != null)
            {
                if (!LineStyleUId.Equals(otherSettings.LineStyleUId))
                {
                    return false;
                }

                if (LineWeight != otherSettings.LineWeight)
                {
                    return false;
                }

                if (IsPinSymbol != otherSettings.IsPinSymbol)
                {
                    return false;
                }

                if (UpdateSettings != otherSettings.UpdateSettings)
                {
                    return false;
                }

                if (!AreDictionariesEqual(Diameters, otherSettings.Diameters))
                {
                    return false;
                }

                //check that all content in list is the same
                //custom list comparison for lists with different order of items
                if (!ViewUIds.All(otherSettings.ViewUIds.Contains) || ViewUIds.Count != otherSettings.ViewUIds.Count)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares two dictionaries made with same key an value types.
        /// </summary>
        public static bool AreDictionariesEqual<TKey, TValue>(IDictionary<TKey, TValue> dict1, IDictionary<TKey, TValue> dict2)
        {
            if (dict1.Count != dict2.Count)
            {
                return false;
            }

            foreach (var kvp in dict1)
            {
                TValue value;
                if (dict2.TryGetValue(kvp.Key, out value))
                {
                    if (value.Equals(kvp.Value))
                    {
                        continue;
                    }
                }
                return false;
            }

            return true;
        }


        /// <summary>
        /// Splits on commas, strips brackets from the ends of each piece and splits it on the
        /// colon, so "[0:100],[1:150]" gives {0:100, 1:150}; int.Parse and double.Parse use the
        /// current culture and throw FormatException on non-numeric parts.
        /// </summary>
        public static IDictionary<int, double> ParseFormattedString(string formattedString)
        {
            Dictionary<int, double> dictionary = new Dictionary<int, double>();

            string[] items = formattedString.Split(',');
            foreach (string item in items)
            {
                string[] elements = item.Trim('[', ']').Split(':');
                // Pieces that do not split into exactly two parts are skipped, so an empty string
                // yields an empty dictionary.
                if (elements.Length == 2)
                {
                    string key = elements[0].Trim();
                    int intKey = int.Parse(key);
                    key = elements[1].Trim();
                    double doubleValue = double.Parse(key);

                    // A repeated key makes Dictionary.Add throw ArgumentException.
                    dictionary.Add(intKey, doubleValue);
                }
            }

            return dictionary;
        }
    }

   
}
