namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Further information a view's row carries beside its parameters; a row starts with an empty one and a
    /// duplicated row gets its own.
    /// </summary>
    public class McExtendInfo
    {
    }
}
