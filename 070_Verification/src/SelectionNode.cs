namespace Verification
{
    /// <summary>
    /// Selection result of one joint (XMLSelectionResults.selctionNodeResults). No caller reads a
    /// member of it yet.
    /// </summary>
    public class SelectionNode
    {
    }
}
