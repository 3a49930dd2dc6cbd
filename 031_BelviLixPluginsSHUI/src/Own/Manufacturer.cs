using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>A manufacturer the dialogs list: its code, its shown name, where its families come from, and whether it stays hidden.</summary>
    public class Manufacturer
    {
        public Manufacturer(string code, string description, SHSourceType sourceType, bool isHidden = false)
        {
            Code = code;
            Description = description;
            SourceType = sourceType;
            IsHidden = isHidden;
        }

        public string Code { get; }

        public string Description { get; }

        public SHSourceType SourceType { get; }

        public bool IsHidden { get; }

        public override string ToString() => Description;
    }
}
