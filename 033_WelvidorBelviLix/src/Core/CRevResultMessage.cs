namespace Welvidor.BelviLix
{
    /// <summary>
    /// One message of an operation: its text, its text id or code, its kind and the element or
    /// object it is about.
    /// </summary>
    public class CRevResultMessage
    {
        /// <summary>The kind of a message. The names that mean the same kind share its number.</summary>
        public enum ResultType
        {
            none = 0,
            ResultTypeNone = none,
            rtNoError = none,
            INFO = 1,
            Information = INFO,
            RESULT_INFO = INFO,
            msgInfo = INFO,
            NORMAL_COMMENT = INFO,
            ok = 2,
            Done = ok,
            END_OK = ok,
            RESULT_OK = ok,
            SUCCESS = ok,
            Success = ok,
            success = ok,
            Successfull = ok,
            warning = 3,
            WARNING = warning,
            Warning = warning,
            RESULT_WARNING = warning,
            RESULT_WARNED = warning,
            msgWarning = warning,
            vwTypeWarning = warning,
            RevProblem = warning,
            error = 4,
            Error = error,
            ERROR = error,
            MRV_ERROR = error,
            RESULT_ERROR = error,
            ResultTypeError = error,
            msgError = error,
            resError = error,
            Failure = error,
            rtDisruptiveError = 5,
            Fatal = rtDisruptiveError,
        }

        public CRevResultMessage()
        {
        }

        /// <summary>A new message with nothing in it yet; each call gives its own.</summary>
        public static CRevResultMessage empty => new CRevResultMessage();

        public CRevResultMessage(string message, int code)
            : this(message, code, ResultType.INFO, null)
        {
        }

        public CRevResultMessage(string message, int code, ResultType type)
            : this(message, code, type, null)
        {
        }

        public CRevResultMessage(string message, int code, ResultType type, object reference)
        {
            this.message = message;
            this.code = code;
            this.type = type;
            this.reference = reference;
        }

        public string message { get; set; }

        public int code { get; set; }

        public ResultType type { get; set; }

        /// <summary>The element, id or other object the message is about.</summary>
        public object reference { get; set; }

        public bool isError => type >= ResultType.error;

        public bool isEmpty => string.IsNullOrEmpty(message);

        public override string ToString() => message;
    }
}
