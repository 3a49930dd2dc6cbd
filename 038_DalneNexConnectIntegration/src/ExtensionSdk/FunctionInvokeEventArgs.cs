using System;

namespace DalneNex.Connect.Extension.Data
{
    /// <summary>
    /// A function the web page invoked, with its response; the handler that answers it sets
    /// IsHandled and its results.
    /// </summary>
    public class FunctionInvokeEventArgs : EventArgs
    {
        public FunctionInvokeEventArgs(string function, string response)
        {
            Function = function;
            Response = response;
        }

        public string Function { get; }

        public string Response { get; }

        public bool IsHandled { get; set; }

        public string ResultData { get; set; }

        public object ReturnValue { get; set; }

        public bool CloseBrowser { get; set; }
    }
}
