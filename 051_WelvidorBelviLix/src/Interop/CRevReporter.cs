// BelviLix element and calculation layer (Welvidor.BelviLix): reports an exception a tool met, to the trace and, unless reporting is turned off, to the user.
using System;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public class CRevReporter
    {
        public static CRevReporter instance { get; } = new CRevReporter();

        private CRevReporter()
        {
        }

        /// <summary>Traces the exception; with showToUser (and the add-in reporting exceptions) also shows its message.</summary>
        public void reportException(Exception exception, bool showToUser)
        {
            MTrace.WriteLine(MTrace.Error, exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
            if (showToUser && (BelviLixforRevit.instance?.reportExceptions ?? true))
                CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, exception.Message);
        }
    }
}
