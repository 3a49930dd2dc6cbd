/*
 * Holds the data for a list panel: a main topic, two optional subtopics and an untyped ListItems
 * sequence. ListItems is never set by the constructors; the caller assigns it afterwards.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevListInformationPanelVM : VMBase
    {
        public string MainTopic
        {
            get { return PropertyValue(() => MainTopic); }
            set { SetPropertyValue(() => MainTopic, value); }
        }

        public string SubTopic1
        {
            get { return PropertyValue(() => SubTopic1); }
            set { SetPropertyValue(() => SubTopic1, value); }
        }

        public string SubTopic2
        {
            get { return PropertyValue(() => SubTopic2); }
            set { SetPropertyValue(() => SubTopic2, value); }
        }

        public IEnumerable ListItems
        {
            get { return PropertyValue(() => ListItems); }
            set { SetPropertyValue(() => ListItems, value); }
        }

        /// <summary>
        /// Only the main topic is set; the subtopics and ListItems stay unassigned.
        /// </summary>
        public CRevListInformationPanelVM(string topic)
        {
            MainTopic = topic;
        }

        /// <summary>
        /// Chains to the one-argument constructor for the main topic.
        /// </summary>
        public CRevListInformationPanelVM(string topic, string subTopic1, string subTopic2) : this(topic)
        {
            SubTopic1 = subTopic1;
            SubTopic2 = subTopic2;
        }
    }
}
