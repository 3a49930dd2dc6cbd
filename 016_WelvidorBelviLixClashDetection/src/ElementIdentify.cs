/*
 * Splits and rebuilds element identifiers of the form id:link, where the text after the last colon
 * names a link instance.
 */
namespace Welvidor.BelviLix.ClashDetection;

public struct ElementIdentify
{
	public string Id;

	public string LinkInstanceID;

	/// <summary>
	/// "12:ab" gives Id "12" and LinkInstanceID "ab"; "a:b:c" gives Id "a:b"; a trailing colon
	/// leaves LinkInstanceID null; null or empty input leaves both fields null.
	/// </summary>
	public ElementIdentify(string strId)
	{
		if (string.IsNullOrEmpty(strId))
		{
			return;
		}
		if (strId.Contains(":"))
		{
			int colonIndex = strId.LastIndexOf(":");
			int linkStart = colonIndex + 1;
			if (strId.Length > linkStart)
			{
				LinkInstanceID = strId.Substring(linkStart);
			}
			Id = strId.Substring(0, colonIndex);
		}
		else
		{
			Id = strId;
		}
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool IsFromLinked()
	{
		return !string.IsNullOrEmpty(LinkInstanceID);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool SetLinkedGuid(string linkedGuid)
	{
		if (string.IsNullOrEmpty(linkedGuid))
		{
			return false;
		}
		LinkInstanceID = linkedGuid;
		return true;
	}

	/// <summary>
	/// Reverses the constructor and adds the colon only when both parts are set.
	/// </summary>
	public string GetIdentifyId()
	{
		if (string.IsNullOrEmpty(Id))
		{
			return Id;
		}
		if (string.IsNullOrEmpty(LinkInstanceID))
		{
			return Id;
		}
		return Id + ":" + LinkInstanceID;
	}
}
