using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Whether the dataset must be saved after the command, and the id of the text that names the
    /// change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevDatasetSaveDemandAttribute : Attribute
    {
        public ARevDatasetSaveDemandAttribute(bool saveNeeded, int textId)
        {
            this.saveNeeded = saveNeeded;
            this.textId = textId;
        }

        public bool saveNeeded { get; }

        public int textId { get; }
    }
}
