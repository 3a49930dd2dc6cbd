/*
 * Turns two link error codes into localized messages for the user. kProjectRenamed builds a
 * three-part message separated by blank lines, which offers two ways to resolve the problem. Any
 * other code returns an empty string.
 */
using System.Linq;
using System.Text;

namespace Welvidor.BelviLix.Utils
{
    public class ConnectionNodeLinkErrorTextTranslator : ILinkErrorTextTranslator
    {
        public string GetErrorText(Common.Element.LinkErrorCodes errorCode)
        {
            StringBuilder errorText = new StringBuilder();
            if (errorCode == Common.Element.LinkErrorCodes.kProjectAlreadyExistsError)
            {
                // Localized text with its default English wording, looked up by message number.
                errorText.Append(CRevString.localStr(72163, "Internal identifiers are identical in two or more projects. Therefore linking cannot be done. To correct the problem, run \"Manage connection node links\" and follow the instruction there."));
            }
            else if (errorCode == Common.Element.LinkErrorCodes.kProjectRenamed)
            {
                errorText.Append(CRevString.localStr(72164, "There is an invalid link in the project. This can happen in two cases:"));
                string splitText = CRevString.localStr(72165, "1) If the project has been split, please run \"Manage connection node links\" to correct the links. Press \"No\" to cancel linking.");
                errorText.AppendLine();
                errorText.AppendLine();
                errorText.Append(splitText);
                errorText.AppendLine();
                errorText.AppendLine();
                errorText.Append(CRevString.localStr(72166, "2) If the project has been renamed, press \"Yes\" to update the links"));
            }
            return errorText.ToString();
        }
    }
}
