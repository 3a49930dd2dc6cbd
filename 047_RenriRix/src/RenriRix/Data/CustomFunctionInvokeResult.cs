namespace RenriRix.Data
{
    /// <summary>
    /// What a host's custom page function handler answers: data for the result, the value returned
    /// to the page, and whether the browser closes.
    /// </summary>
    public class CustomFunctionInvokeResult
    {
        public string ResultData { get; set; }

        public object ReturnValue { get; set; }

        public bool CloseDialog { get; set; }
    }
}
