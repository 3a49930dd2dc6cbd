namespace BelviLix.Plugins.QPD
{
    /// <summary>Class ids of the product database (MagiQpdSrv): product class names and their numeric ids.</summary>
    public class QPDManager
    {
    }
}
