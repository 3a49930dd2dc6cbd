/*
 * WebPairCollection variant whose constructors forward to the base and whose Add(name, value)
 * creates WebParameter objects instead of plain WebPair.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RestSharp.Authenticators.OAuth
{
    internal class WebParameterCollection : WebPairCollection
    {
        public WebParameterCollection(IEnumerable<WebPair> parameters)
            : base(parameters)
        {
        }

        public WebParameterCollection(NameValueCollection collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Implicitly calls the base parameterless constructor, which creates the empty backing
        /// list.
        /// </summary>
        public WebParameterCollection()
        {
        }

        public WebParameterCollection(int capacity)
            : base(capacity)
        {
        }

        public WebParameterCollection(IDictionary<string, string> collection)
            : base(collection)
        {
        }

        public override void Add(string name, string value)
        {
            // Only this path creates WebParameter objects; AddRange still copies pairs as plain
            // WebPair.
            WebParameter parameter = new WebParameter(name, value);
            base.Add(parameter);
        }
    }
}
