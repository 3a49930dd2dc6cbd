/*
 * Declares a callback that handles a named custom function given its response text.
 */
using RenriRix.Data;

namespace RenriRix.Handlers
{
    public delegate CustomFunctionInvokeResult CustomFunctionInvokeHandler(string func, string response);
}
