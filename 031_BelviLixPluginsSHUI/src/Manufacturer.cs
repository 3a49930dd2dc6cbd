using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// A manufacturer the dialogs list: its code (also read as Value and SHCode), its shown name,
    /// where its families come from, whether its report has hidden parts, and whether it is shown
    /// greyed (no family of it fits the filters).
    /// </summary>
    public class Manufacturer
    {
        public Manufacturer(string code, string description, SHSourceType sourceType, bool hiddenPartExists = false)
        {
            Code = code;
            Description = description;
            SourceType = sourceType;
            HiddenPartExists = hiddenPartExists;
        }

        public string Code { get; }

        public string Description { get; }

        public SHSourceType SourceType { get; }

        public string Value => Code;

        public string SHCode => Code;

        public bool HiddenPartExists { get; }

        public bool IsShowGray { get; set; }

        public override string ToString() => Description;
    }
}
