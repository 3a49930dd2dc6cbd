using Newtonsoft.Json;

namespace BelviLix.Plugins
{
    /// <summary>
    /// JSON text of the plug-ins' objects and back (Newtonsoft.Json).
    /// </summary>
    public static class JSonSerializeUtils
    {
        public static string SerializeObject(object value) => JsonConvert.SerializeObject(value);

        public static T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
