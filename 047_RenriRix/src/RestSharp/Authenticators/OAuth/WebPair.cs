/*
 * Mutable name/value pair whose constructor stores both strings without any validation.
 */
namespace RestSharp.Authenticators.OAuth
{
    internal class WebPair
    {
        public string Value { get; set; }

        public string Name { get; set; }

        public WebPair(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
