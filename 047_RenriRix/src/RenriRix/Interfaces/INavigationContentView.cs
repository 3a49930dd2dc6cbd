/*
 * Declares two navigation hooks that a content view implements.
 */
namespace RenriRix.Interfaces
{
    public interface INavigationContentView
    {
        void OnNavigating();
        void OnNavigated();
    }
}
