/*
 * Provides the data for an information panel: a main topic and three topic/text fields. A fourth
 * field holding several texts is optional. The four-argument constructor creates the three fields
 * with empty texts and hides the fourth field, leaving Info4 null. The five-argument constructor
 * runs the first one, then creates Info4 with an empty dictionary and turns InfoFourVisibility on.
 * Code that uses Info4 should therefore check InfoFourVisibility or null first.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for information panel (header + three stacked text fields).
    /// </summary>
    public class CRevInformationPanelVM : VMBase
    {
        public string MainTopic
        {
            get { return PropertyValue(() => MainTopic); }
            set { SetPropertyValue(() => MainTopic, value); }
        }

        public CRevTopicAndTextVM Info1
        {
            get { return PropertyValue(() => Info1); }
            set { SetPropertyValue(() => Info1, value); }
        }

        public CRevTopicAndTextVM Info2
        {
            get { return PropertyValue(() => Info2); }
            set { SetPropertyValue(() => Info2, value); }
        }

        public CRevTopicAndTextVM Info3
        {
            get { return PropertyValue(() => Info3); }
            set { SetPropertyValue(() => Info3, value); }
        }

        public CRevTopicAndMultipleTextVM Info4
        {
            get { return PropertyValue(() => Info4); }
            set { SetPropertyValue(() => Info4, value); }
        }

        public bool InfoFourVisibility
        {
            get { return PropertyValue(() => InfoFourVisibility); }
            set { SetPropertyValue(() => InfoFourVisibility, value); }
        }

        /// <summary>
        /// Constructor for three field panel (Main topic, topic, topic)
        /// </summary>
        public CRevInformationPanelVM(string mainTopic, string topic1, string topic2, string topic3)
        {
            MainTopic = mainTopic;

            // Texts start empty; callers fill them in later through Info1 to Info3.
            Info1 = new CRevTopicAndTextVM(topic1, string.Empty);
            Info2 = new CRevTopicAndTextVM(topic2, string.Empty);
            Info3 = new CRevTopicAndTextVM(topic3, string.Empty);

            // Info4 is never assigned here, so in the three-field case it stays null while hidden.
            InfoFourVisibility = false;
        }

        /// <summary>
        /// Constructor for four field panel (Main topic, topic, topic, topic + any number of text boxes)
        /// </summary>
        public CRevInformationPanelVM(string mainTopic, string topic1, string topic2, string topic3, string topic4) : this(mainTopic, topic1, topic2, topic3)
        {
            // Runs after the chained constructor has set this to false.
            InfoFourVisibility = true;

            // Starts with no entries; an empty dictionary rather than null is passed, so entries
            // can be added later.
            Info4 = new CRevTopicAndMultipleTextVM(topic4, new Dictionary<string, string>());
        }
    }
}
