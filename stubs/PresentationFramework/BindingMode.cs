// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.BindingMode, which way a binding carries values.
namespace System.Windows.Data
{
    public enum BindingMode
    {
        TwoWay = 0,
        OneWay = 1,
        OneTime = 2,
        OneWayToSource = 3,
        Default = 4,
    }
}
