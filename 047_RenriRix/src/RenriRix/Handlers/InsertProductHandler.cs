/*
 * Declares a callback that turns a browse result into an insert result.
 */
using RenriRix.Data;
using RenriRix.Data.Cloud;

namespace RenriRix.Handlers
{
    public delegate InsertResult InsertProductHandler(BrowseResult result);
}
