/*
 * Saves file items as an indented UTF-8 XML file named updateinfo.xml in DataDirectory, replacing
 * any earlier copy. Each item becomes an Item element with Name, Date and UpdateMode children.
 */
namespace CheckForUpdatesLib
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    public class UpdateInfoWriter
    {
        public string DataDirectory { get; set; }

        /// <summary>
        /// Writes nothing when DataDirectory is null or empty. With an empty list the file still
        /// holds an empty UpdateInfo element.
        /// </summary>
        public void WriteUpdateInfo(IList<FileItem> data)
        {
            if (this.DataDirectory != null && !this.DataDirectory.Equals(string.Empty))
            {
                AccessCheck.CheckAllAccess(this.DataDirectory);

                string updateInfoFilePath = this.DataDirectory + @"\updateinfo.xml";

                if (File.Exists(updateInfoFilePath))
                {
                    File.Delete(updateInfoFilePath);
                }

                using (FileStream stream = File.Open(updateInfoFilePath, FileMode.Create))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = Encoding.UTF8;
                    settings.Indent = true;
                    settings.IndentChars = "    ";

                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        writer.WriteStartDocument(false);
                        writer.WriteStartElement("UpdateInfo");

                        foreach (FileItem item in data)
                        {
                            writer.WriteStartElement("Item");
                            writer.WriteElementString("Name", item.Name);
                            // Only the calendar date is kept, in yyyy-MM-dd form; any time of day
                            // in Date is dropped.
                            writer.WriteElementString("Date", item.Date.ToString("yyyy-MM-dd"));
                            writer.WriteElementString("UpdateMode", item.UpdateMode);
                            writer.WriteEndElement();
                        }

                        writer.WriteEndDocument();
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
        }
    }
}
