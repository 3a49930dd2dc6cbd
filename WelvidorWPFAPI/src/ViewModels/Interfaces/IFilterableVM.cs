namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// A view model whose items a filter narrows.
    /// </summary>
    public interface IFilterableVM<T>
    {
        void ApplyFilter(T filterText);
    }
}
