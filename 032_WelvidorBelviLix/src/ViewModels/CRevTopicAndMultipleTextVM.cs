/*
 * Shows a topic label above a list built from a string dictionary, with one SimpleItemVM per key
 * and value pair. Assigning MultipleTexts rebuilds the list view from the new dictionary.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevTopicAndMultipleTextVM : VMBase
    {
        public CRevTopicAndMultipleTextVM(string topic, Dictionary<string, string> multipleTexts)
        {
            Topic = topic;
            MultipleTexts = multipleTexts;
            // The MultipleTexts setter has already built a view; this line replaces it with a new
            // one built from the same dictionary.
            var source = CreateCollectionForView(MultipleTexts);
            MultipleTextCollection = new ListCollectionView(source);
        }

        private List<SimpleItemVM> CreateCollectionForView(Dictionary<string,string> dictionaryCollection)
        {
            var result = new List<SimpleItemVM>();
            // Items follow the dictionary's enumeration order; a null dictionary throws here.
            foreach (var kvp in dictionaryCollection)
            {
                var item = new SimpleItemVM(kvp.Key,kvp.Value);
                result.Add(item);
            }
            return result;
        }

        public string Topic
        {
            get { return PropertyValue(() => Topic); }
            set
            {
                var topicWColon = string.Empty;
                // Adds a colon to any non-empty topic, so "Name" is stored as "Name:", while a
                // null or empty topic becomes an empty string.
                if (!string.IsNullOrEmpty(value))
                {
                    topicWColon = value + ":";
                }
                SetPropertyValue(() => Topic, topicWColon);
            }
        }

        public ListCollectionView MultipleTextCollection
        {
            get { return PropertyValue(() => MultipleTextCollection); }
            set { SetPropertyValue(() => MultipleTextCollection, value); }
        }

        public Dictionary<string, string> MultipleTexts
        {
            get { return PropertyValue(() => MultipleTexts); }
            set {
                SetPropertyValue(() => MultipleTexts, value);
                // Only assigning a new dictionary rebuilds the view; editing the current
                // dictionary in place does not.
                MultipleTextCollection = new ListCollectionView(CreateCollectionForView(MultipleTexts));
            }
        }
    }
}
