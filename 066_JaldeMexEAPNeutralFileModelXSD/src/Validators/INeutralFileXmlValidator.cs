namespace JaldeMex.EAP.NeutralFileModel.Validators {

    /// <summary>
    /// Tells whether a text is a neutral file this model can read.
    /// </summary>
    public interface INeutralFileXmlValidator {

        bool Validate(string neutralFileXml);
    }
}
