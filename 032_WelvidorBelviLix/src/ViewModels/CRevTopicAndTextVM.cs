using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// ViewModel to show a topic title and a flow content.
    /// </summary>
    public class CRevTopicAndTextVM : VMBase
    {
        /// <summary>
        /// Title text
        /// </summary>
        public String Topic
        {
            get => PropertyValue(() => Topic);
            set
            {
                // A null or empty topic is stored as empty, without a colon.
                String ttl = String.Empty;
                if (!String.IsNullOrEmpty(value))
                    ttl = value + ":";
                SetPropertyValue(() => Topic, ttl);
            }
        }

        /// <summary>
        /// Flow content text
        /// </summary>
        public String Text
        {
            get => PropertyValue(() => Text);
            set => SetPropertyValue(() => Text, value);
        }

        public CRevTopicAndTextVM(String topic, String text) : base()
        {
            Topic = topic;
            Text = text;
        }
    }
}
