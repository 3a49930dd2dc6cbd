/*
 * Validates a neutral-file XML string, converts it to an internal model and hands that model to
 * the CAD generator. The XDocument and XmlDocument overloads serialize their input to a string and
 * follow the same path.
 */
using System;
using System.Xml.Linq;
using System.Xml;
using JaldeMex.EAP.NeutralFileModel.Validators;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    public class FoliotageGenerator : IFoliotageGenerator
    {
        public void Build(XDocument neutralFileXml)
        {
            Build(neutralFileXml.ToString());
        }

        public void Build(XmlDocument neutralFileXml)
        {
            Build(neutralFileXml.OuterXml);
        }

        public void Build(string neutralFileXml)
        {
            // Validation xml
            INeutralFileXmlValidator validator = new NeutralFileXmlValidator();
            // Validation comes before conversion, so a non-conforming file ends here with an
            // ApplicationException and nothing reaches the CAD generator.
            if(!validator.Validate(neutralFileXml))
            {
                throw new ApplicationException("invalid or non conformed neutral file");
            }
            // Internal Model Conversion
            NeutralFileReader.InternalModel.ConversionResult model = NeutralFileReader.NeutralFileReader.ConvertToInternalModel(neutralFileXml);

            // CAD Generation
            Rendering.CadGenerator cad = new Rendering.CadGenerator();
            cad.Build(model);
        }
    }
}
