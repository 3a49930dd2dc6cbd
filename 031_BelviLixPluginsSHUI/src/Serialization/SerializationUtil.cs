using System;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.Serialization
{
    /// <summary>
    /// Sets the version part of the file name SerializationUtil uses for a class; classes without
    /// it use "1.0". Inherited = false keeps a base class's version from applying.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class SerializationVersionAttribute : Attribute
    {
        public string Version { get; set; } = "1.0";
    }

    /// <summary>
    /// A sinleton class for serialization/deserialization in file system of application
    /// </summary>
    sealed class SerializationUtil
    {

        /// <summary>
        /// Lazy creates the single instance on first use and is thread-safe by default.
        /// </summary>
        private static readonly Lazy<SerializationUtil> _instance = new Lazy<SerializationUtil>(() =>
        {
            return new SerializationUtil();
        });

        private string _userPath = null;
        private string _version = "1.0";

        private SerializationUtil()
        {
            _userPath = SHCommonSettings.SHAppDataPath;

        }

        public static SerializationUtil Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        /// <summary>
        /// Try serializing the data object
        /// </summary>
        /// <param name="obj">data object to serialize</param>
        /// <returns>true if successful otherwise failed to serialize</returns>
        public bool Serialize<T>(T obj)
        {
            try
            {

                var version = TryGetVersion(typeof(T));

                // The file name is the type name plus version, e.g. "Options_1.0.dat".
                // FileMode.Create overwrites an earlier file; any failure, including a missing
                // folder, returns false.
                using (FileStream serializationStream = new FileStream(Path.Combine(_userPath, $"{obj.GetType().Name}_{version}.dat"), FileMode.Create))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(serializationStream, obj);
                    serializationStream.Close();
                }


            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Try deserializing the file from the given serialization file system
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns>true if successful otherwise false and returns a new instance object</returns>
        public bool Deserialize<T>(out T obj) where T : new()
        {
            try
            {
                var version = TryGetVersion(typeof(T));

                // A file written under another version is not found, so a changed Version
                // attribute makes the saved state fall back to a new default object.
                using (FileStream deserializationStream = new FileStream(Path.Combine(_userPath, $"{typeof(T).Name}_{version}.dat"), FileMode.Open))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    obj = (T)serializer.ReadObject(deserializationStream);
                    deserializationStream.Close();
                }
            }
            catch (Exception)
            {
                obj = new T();
                return false;
            }

            return true;
        }

        private string TryGetVersion(Type t)
        {
            var ver = _version;

            // Reads the attribute from the exact type passed in.
            var serializationVersion = (SerializationVersionAttribute)Attribute.GetCustomAttribute(t, typeof(SerializationVersionAttribute));
            if (serializationVersion != null)
            {
                ver = serializationVersion.Version;
            }

            return ver;

        }
    }

    sealed class SerializationUtilBinder : SerializationBinder
    {
        /// <summary>
        /// This override method will ignore matching of assembly name during ser/deserialization.
        /// Typename for ser/deser with this binder will be <namespacename>.<typename>, where namespace and
        /// typename are consider to be unique in application
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only types defined in this assembly resolve; a type name from any other assembly
            // gives null.
            return Assembly.GetExecutingAssembly().GetType(typeName);

        }
    }

}
