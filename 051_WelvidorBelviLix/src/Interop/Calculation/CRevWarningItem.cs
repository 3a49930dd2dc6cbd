// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): one warning or error a calculation found, with its text id.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevWarningItem
    {
        public CRevWarningItem(int code, string description, bool isError = false)
        {
            this.code = code;
            this.description = description;
            this.isError = isError;
        }

        public int code { get; }

        public string description { get; }

        public string explanation { get; set; } = string.Empty;

        public string correction { get; set; } = string.Empty;

        public int id => code;

        public bool isError { get; }
    }
}
