/*
 * Content kinds for a product attachment view: none or a data grid.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ProductAttachmentContentType
    {
        None = 0,
        DataGrid
    }
}
