// BelviLix element and calculation layer (Welvidor.BelviLix): the views chosen for a level-of-detail change, kept as XML text in the settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public class CRevLODViewSelections : CRevSerializeXmlBase
    {
        public List<SimpleItemVM> SelectedViews { get; set; }

        /// <summary>Writes the selections as XML into the text; on failure the text is left as it was and the result holds the error.</summary>
        public CRevOperationResult saveToString(ref string xml)
        {
            var result = new CRevOperationResult();
            try
            {
                using (var writer = new StringWriter())
                {
                    new XmlSerializer(typeof(CRevLODViewSelections)).Serialize(writer, this);
                    xml = writer.ToString();
                }
            }
            catch (InvalidOperationException e)
            {
                result.addResultMessage(e.Message, 0, CRevResultMessage.ResultType.error);
            }
            return result;
        }
    }
}
