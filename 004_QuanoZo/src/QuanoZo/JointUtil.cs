namespace QuanoZo
{
    /// <summary>
    /// Holder class for joint helpers.
    /// </summary>
    public class JointUtil
    {
    }
}
