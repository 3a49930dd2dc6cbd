namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// Base of the commands that run a Connect feature.
    /// </summary>
    public abstract class ConnectFeatureBase
    {
        public ConnectFeatureInfo Info { get; set; }
    }
}
