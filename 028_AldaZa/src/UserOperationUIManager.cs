using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    /// <summary>The messages of a user operation: a text by its resource key, and the supports it could not handle.</summary>
    public static class UserOperationUIManager
    {
        public static void PromptInfo(string resourceKey)
        {
            var resources = SHCommonSettings.SHResourceManager;
            MessageBox.Show(resources.GetString(resourceKey) ?? resourceKey, resources.GetString("UI_WaringTitle"));
        }

        /// <summary>The supports that failed are highlighted in the model.</summary>
        public static void ProcessFailedSH(List<string> failedIds)
        {
            AlveVia.SHInteractionManager.GetInstance().SHInteraction.highlightObjects(new HashSet<string>(failedIds));
        }
    }
}
