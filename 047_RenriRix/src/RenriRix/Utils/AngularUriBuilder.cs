/*
 * Extends UriBuilder to keep a query string that follows the '#' fragment, as in hash-routed page
 * URLs, apart from Fragment. The constructors that take a URI move that text out of Fragment into
 * AngularQuery, and ToString and Uri append it again at the end. The rebuilt text therefore keeps
 * the query after the fragment.
 */
using System;
using System.Linq;
using System.Web;

namespace RenriRix.Utils
{
    public class AngularUriBuilder : UriBuilder
    {
        private string AngularQuery_m;

        public string AngularQuery
        {
            get
            {
                // Null is replaced with an empty string, so the getter never returns null and
                // ToString can always append it.
                if (AngularQuery_m == null) AngularQuery_m = string.Empty;
                return AngularQuery_m;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    AngularQuery_m = string.Empty;
                    return;
                }
                // The value is parsed into name/value pairs and written back out, so the stored
                // text is re-encoded before the '?' is put in front.
                var query = HttpUtility.ParseQueryString(value).ToString();
                AngularQuery_m = "?" + query;
            }
        }

        /// <summary>
        /// Built from ToString so AngularQuery is included. This hides the base Uri property, so a
        /// reference typed as UriBuilder returns the base value without it.
        /// </summary>
        public Uri Uri => new Uri(ToString());

        public AngularUriBuilder() : base() { }

        public AngularUriBuilder(string uri) : base(uri)
        {
            Initialize(uri);
        }

        public AngularUriBuilder(Uri uri) : base(uri)
        {
            Initialize(uri.ToString());
        }

        private void Initialize(string uri)
        {
            InitAngularQuery(uri);
        }

        /// <summary>
        /// Only a '?' after the '#' counts. That query text is moved from Fragment to AngularQuery.
        /// </summary>
        private void InitAngularQuery(string uri)
        {
            if (uri.Contains('#'))
            {
                var urlAfterPound = uri.IndexOf('#');
                if (urlAfterPound < 0) return;
                var queryStart = uri.IndexOf('?', urlAfterPound);
                if (queryStart < 0) return;
                string query = uri.Substring(queryStart);
                Fragment = Fragment.TrimStart('#').Replace(query, "");
                AngularQuery = query;
            }
        }

        public override string ToString()
        {
            return base.ToString() + AngularQuery;
        }
    }
}
