using System;
using System.IO;
using System.Xml.Serialization;

namespace BelviLix.Modify.UI.Serialization
{
    /// <summary>
    /// Keeps one settings object a type in the user's settings folder, as <c>&lt;Folder&gt;/&lt;type name&gt;.xml</c>.
    /// </summary>
    public class SerializationUtil
    {
        public static SerializationUtil Instance { get; } = new SerializationUtil();

        /// <summary>
        /// The user's application data folder, under BelviLix.
        /// </summary>
        public string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelviLix");

        private string FilePath(Type type)
        {
            return Path.Combine(Folder, type.Name + ".xml");
        }

        public void Serialize<T>(T data)
        {
            Directory.CreateDirectory(Folder);
            using (var stream = File.Create(FilePath(typeof(T))))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }

        /// <summary>
        /// A missing or unreadable file gives a new object with its default settings.
        /// </summary>
        public void Deserialize<T>(out T data) where T : new()
        {
            string path = FilePath(typeof(T));
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    data = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
            {
                data = new T();
            }
        }
    }
}
