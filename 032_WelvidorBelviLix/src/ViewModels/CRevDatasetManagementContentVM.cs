/*
 * Base for dataset management pages: records which operation a page handles and derives
 * TemplateName from the enum value. ValidateContent passes unless a page overrides it.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDatasetManagementContentVM : VMBase
    {
        public CRevDatasetManagementContentVM(DatasetOperationType content)
        {
            this.Type = content;
            // Format "G" gives the member name for a defined value, e.g. Create gives "Create".
            this.TemplateName = content.ToString("G");
        }

        public DatasetOperationType Type { get; private set; }

        public virtual bool ValidateContent()
        {
            return true;
        }

        public string TemplateName
        {
            get => PropertyValue(() => TemplateName);
            set => SetPropertyValue(() => TemplateName, value);
        }
    }
}
