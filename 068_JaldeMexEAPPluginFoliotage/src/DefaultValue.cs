namespace JaldeMex.EAP.Plugin.Foliotage
{
    /// <summary>Named by 067 (SLDBtsDistribution.cs alias); no member of it is used.</summary>
    public static class DefaultValue
    {
    }
}
