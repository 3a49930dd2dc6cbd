namespace DalneNex.Connect.Extension.Data
{
    /// <summary>
    /// Called when the web page of a running feature invokes a function of the extension.
    /// </summary>
    public delegate void FunctionInvokeEventHandler(object sender, FunctionInvokeEventArgs args);
}
