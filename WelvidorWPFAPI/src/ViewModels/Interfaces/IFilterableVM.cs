namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// A view model whose items a filter condition narrows.
    /// </summary>
    public interface IFilterableVM<T>
    {
        T FilterCondition { get; set; }
    }
}
