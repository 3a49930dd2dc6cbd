/*
 * Builds MCCException instances from a ResourceCode. Each overload funnels into the five-argument
 * method. That method takes the error code, the user text and the log text from ResourceHandler,
 * and the error level from the resource code. An optional postfix is appended to both the user
 * message and the log message, while additionalLogInfo goes only into the log message.
 */
using RenriRix.Handlers;
using RenriRix.Extensions;
using System;
using RenriRix.Exceptions;
using RenriRix.Enums;

namespace RenriRix.Factories
{
    public static class MCCExceptionFactory
    {
        internal static MCCException CreateMCCException(ResourceCode resCode, String additionalLogInfo = null)
        {
            return CreateMCCException(resCode, null, null, additionalLogInfo);
        }

        internal static MCCException CreateMCCException(ResourceCode resCode, String postfix, String additionalLogInfo)
        {
            return CreateMCCException(resCode, postfix, null, additionalLogInfo);
        }

        internal static MCCException CreateMCCException(ResourceCode resCode, Exception innerException, String additionalLogInfo = null)
        {
            return CreateMCCException(resCode, null, innerException, additionalLogInfo);
        }

        internal static MCCException CreateMCCException(ResourceCode resCode, String postfix, Exception innerException)
        {
            // Passes null for additionalLogInfo and suggestReportException, so the log gets no
            // extra info and ReportException stays null.
            return CreateMCCException(resCode, postfix, innerException, null, null);
        }

        internal static MCCException CreateMCCException(ResourceCode resCode, String postfix, Exception innerException, String additionalLogInfo = null, Boolean? suggestReportException = null)
        {
            postfix = UpdatePostFix(postfix);
            additionalLogInfo = UpdatePostFix(additionalLogInfo);

            string errorCode = ResourceHandler.GetErrorCode(resCode);
            // Example: with user text "Failed" and postfix "  id 7 ", the message becomes "Failed
            // id 7".
            String messageToUser = ResourceHandler.GetTextResourceUI(resCode, true) + postfix;
            String logMessage = ResourceHandler.GetTextResourceLog(resCode) + postfix + additionalLogInfo;
            ErrorLevel errorLevel = resCode.GetErrorLevel();

            // The inner exception is forwarded only when present. ReportException is copied as
            // given, including null.
            return innerException != null
                ? new MCCException(errorCode, messageToUser, logMessage, errorLevel, innerException) { ReportException = suggestReportException }
                : new MCCException(errorCode, messageToUser, logMessage, errorLevel) { ReportException = suggestReportException };
        }

        /// <summary>
        /// Turns null or empty into an empty string; anything else is trimmed and prefixed with one
        /// space. Messages can therefore be concatenated without null checks or doubled spacing.
        /// </summary>
        private static String UpdatePostFix(string postfix)
        {
            if (String.IsNullOrEmpty(postfix))
            {
                postfix = String.Empty;
            }
            else
            {
                postfix = " " + postfix.Trim();
            }
            return postfix;
        }
    }
}
