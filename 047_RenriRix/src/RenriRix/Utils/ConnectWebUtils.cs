/*
 * Decides whether a URL's host is allowed for connect pages, and warns when internet access seems
 * to be missing. IsValidConnectUrl first looks for an exact match in the configured host set. If
 * there is none, it builds a regular expression from the wildcard entries, with two fixed domain
 * pairs always added. CheckAndWarnIfInternetConnectionIsNotWorking reports through ErrorHandler
 * and returns true when a problem was found.
 */
using RenriRix.Enums;
using RenriRix.Handlers;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenriRix.Utils
{
    public static class ConnectWebUtils
    {
        public static bool IsValidConnectUrl(string url)
        {
            var validHostSet = ConfigManager.Endpoint.GetValidUrlHostSet();
            var host = InternetUtils.GetHost(url);
            if (validHostSet.Contains(host))
            {
                return true;
            }

            // Domain-to-TLD map that the wildcard patterns are built from; these two pairs are
            // always present.
            var dict = new Dictionary<string, HashSet<string>>()
            {
                { "portalhost", new HashSet<string>() { "example" } },
                { "vendorhost", new HashSet<string>() { "example" } }
            };
            foreach (var q in validHostSet.Where(h => h.StartsWith("*.")))
            {
                // "*.foo.com" yields the segments "", "foo", "com", so the domain is "foo" and the
                // TLD is "com". Entries with fewer than two labels or an empty label are skipped.
                var seg = q.Substring(q.IndexOf('*') + 1).Split('.');
                if (seg.Length > 1)
                {
                    var domain = seg[seg.Length - 2];
                    var tld = seg[seg.Length - 1];
                    if (domain.Length > 0 && tld.Length > 0)
                    {
                        if (dict.ContainsKey(domain))
                        {
                            dict[domain].Add(tld);
                        }
                        else
                        {
                            dict.Add(domain, new HashSet<string>() { tld });
                        }
                    }
                }
            }
            const string regexBase = @"([a-zA-Z][a-zA-Z0-9\-]*\.{0}\.{1})";
            var regex = string.Join("|", dict.ToList().ConvertAll(kvp =>
                {
                    var hs = new HashSet<string>();
                    foreach (var tld in kvp.Value)
                    {
                        hs.Add(string.Format(regexBase, kvp.Key, tld));
                    }
                    return string.Join("|", hs);
                }));
            regex = "^" + regex + "$";
            return Regex.IsMatch(host, regex);
        }

        public static bool CheckAndWarnIfInternetConnectionIsNotWorking()
        {
            // True means not working: there is no network, or the search endpoint's host does not
            // resolve in DNS.
            bool isNotWorking = false;

            if (!InternetUtils.HasNetworkConnection())
            {
                ErrorHandler.HandleError(ResourceCode.WarningNoInternet, false, MessageViewMethod.DefaultForLevel);
                isNotWorking = true;
            }
            else
            {
                // The DNS check only runs when a network connection exists, so each call raises at
                // most one warning.
                var host = InternetUtils.GetHost(ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexSearch));
                if (!InternetUtils.DnsHasHost(host))
                {
                    ErrorHandler.HandleError(ResourceCode.WarningDNS, false, MessageViewMethod.DefaultForLevel);
                    isNotWorking = true;
                }
            }

            return isNotWorking;
        }
    }
}
