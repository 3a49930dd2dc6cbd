using Newtonsoft.Json;

namespace NorroVan.Utils
{
    /// <summary>
    /// JSON text of an object and back (Newtonsoft.Json; JsonIgnore members are left out).
    /// </summary>
    public static class JsonHelper
    {
        public static string ObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T JsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
