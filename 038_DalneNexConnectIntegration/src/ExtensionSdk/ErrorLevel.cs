namespace DalneNex.Connect.Extension.Enums
{
    /// <summary>
    /// How serious an extension's message is (numbered as Connect's own levels).
    /// </summary>
    public enum ErrorLevel
    {
        Information = 0,
        Warning = 1,
        Error = 2,
        Critical = 3,
    }
}
