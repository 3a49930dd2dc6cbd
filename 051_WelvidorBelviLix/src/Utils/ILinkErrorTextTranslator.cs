/*
 * Turns a link error code into its error text.
 */
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Utils
{
	public interface ILinkErrorTextTranslator
	{
		string GetErrorText(LinkErrorCodes errorCode);
	}
}
