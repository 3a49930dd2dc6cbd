using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace QuanoZo
{
    // The templates of the stress-calculation config files: densities of the materials, the default
    // density of each service type, and the loads and lengths last used for each service. Reading
    // gives null when the file is missing or unreadable; saving writes the whole file anew.
    public partial class SHDenComfig
    {
        public static List<XMLDenTem> GetAllDenTemplates(string file) => XMLDenfig.Deserialize(file)?.Templates;

        public static void SaveMaterialTemplates(List<XMLDenTem> templates, string file) => ComfigFile.Save(new XMLDenfig { Templates = templates }, file);
    }

    public partial class SHDefaDenComfig
    {
        public static List<XMLDefaDenTem> GetAllDefaDenTemplates(string file) => XMLDefaDenfig.Deserialize(file)?.Templates;

        public static void SaveDefaDenTemplates(List<XMLDefaDenTem> templates, string file) => ComfigFile.Save(new XMLDefaDenfig { Templates = templates }, file);
    }

    public partial class SHMepLoadComfig
    {
        public static List<XMLMepLoadTem> GetAllMepLoadTemplates(string file) => XMLMepLoadfig.Deserialize(file)?.MepLoadTemplate;

        public static void SaveAllMepLoadTemplates(List<XMLMepLoadTem> templates, string file) => ComfigFile.Save(new XMLMepLoadfig { MepLoadTemplate = templates }, file);
    }

    public partial class SHMepLengthComfig
    {
        public static List<XMLMepLengthTem> GetAllMepLengthTemplates(string file) => XMLMepLengthfig.Deserialize(file)?.MepLengthTemplate;

        public static void SaveAllMepLengthTemplates(List<XMLMepLengthTem> templates, string file) => ComfigFile.Save(new XMLMepLengthfig { MepLengthTemplate = templates }, file);
    }

    static class ComfigFile
    {
        public static void Save<T>(T config, string file)
        {
            using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write))
                new XmlSerializer(typeof(T)).Serialize(stream, config);
        }
    }
}
