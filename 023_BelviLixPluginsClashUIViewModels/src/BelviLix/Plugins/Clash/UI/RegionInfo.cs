namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// A clearance region whose expected height was set: the region element by link id and object id, and the height.
    /// </summary>
    public class RegionInfo
    {
        public string m_linkId;
        public string m_objectId;
        public double m_expectedHeight;
    }
}
