/*
 * Logs, displays and reports errors for the application through shared static state. Every
 * LogError overload ends in TraceMessage, which appends an entry to a session log capped at 200
 * and writes a formatted line to Trace only when debug tracing is on. The HandleError overloads
 * turn a resource code or an exception into an error code, display text, log text and level. They
 * then log, show the message through ShowError and send an error metric with whether it was shown.
 * A shown error of level ERROR or above updates LastShownError, and may offer the report dialog:
 * on every FATAL, but only on the first reported ERROR, through the static FirstError flag.
 * Exceptions pass through EnsureEncapsulation, and their IsHandled flag keeps the same exception
 * from being handled twice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Extensions;

namespace RenriRix.Handlers
{
   public static class ErrorHandler
   {
      private static DateTime SpamCheckTimestamp { get; set; } = DateTime.UtcNow;
      private static TimeSpan SpamCheckInterval { get; set; } = TimeSpan.FromSeconds( 1 );
      private static int SpamMessageMaxCount { get; set; } = 100;
      private static int SpamMessageCounter { get; set; }

      private static bool FirstError = true;

      internal static List<ReportLogEntry> SessionLogs { get; } = new List<ReportLogEntry>();
      private static int SessionLogsMaxCount = 200;

      private static string Title => ConfigManager.DialogTitle;

      internal static ReportLogEntry LastShownError { get; private set; }

      /// <summary>
      /// When nothing has been shown yet, or configuration was not loaded online, a stored
      /// config-load error is made LastShownError. This reuses a matching session log entry if
      /// there is one, so a later report can refer to it.
      /// </summary>
      internal static void AssignLastErrorShownValueIfInOfflineModeAndHiddenConfigLoadErrorExists()
      {
         if ( LastShownError == null || ConfigManager.ConfigLoadStatus != ConfigLoadStatus.Online )
         {
            // "Replay" last unsuccessful config loading MCC error by updating LastShownError
            if( ConfigManager.Loader.LastConfigLoadMCCError != null )
            {
               var error = ConfigManager.Loader.LastConfigLoadMCCError;

               if( !TryUpdateLastShownError( error.ErrorCode, error.FriendlyMessage ) )
               {
                  // No matching session entry exists, so a new entry is made with its own tracking
                  // code; it is not added to SessionLogs.
                  LastShownError = new ReportLogEntry
                  {
                     ErrorCode = error.ErrorCode,
                     ErrorLevel = error.Level,
                     Timestamp = DateTime.UtcNow,
                     Message = error.FriendlyMessage,
                     TrackingCode = Guid.NewGuid()
                  };
               }
            }
         }
      }

      /// <summary>
      /// Keeps only the newest 200 entries: at 201 entries the oldest, at index 0, is dropped.
      /// </summary>
      internal static void AddToSessionLogs( ReportLogEntry entry )
      {
         SessionLogs.Add( entry );

         while( SessionLogs.Count > SessionLogsMaxCount )
         {
            SessionLogs.RemoveAt( 0 );
         }
      }

      /// <summary>
      /// Finds the most recent session entry of level above WARNING with the same error code. That
      /// same object becomes LastShownError and its FriendlyMessage is overwritten in the log as
      /// well. Returns false when no entry matches.
      /// </summary>
      private static bool TryUpdateLastShownError( string errorCode, string friendlyMessage )
      {
         try
         {
            var lastShownError = SessionLogs
               .LastOrDefault( e => e.ErrorLevel > ErrorLevel.WARNING && e.ErrorCode == errorCode );

            if( lastShownError != null )
            {
               LastShownError = lastShownError;
               LastShownError.FriendlyMessage = friendlyMessage;
               return true;
            }
         }
         catch( Exception ex )
         {
            // Just catching unexpected exceptions here so HandleError wouldn't get out of control recursive loop or things like these
            LogError( ex );
         }

         return false;
      }

      /// <summary>
      /// Forces the info bar, so if no browser instance exists the message is not shown at all; it
      /// is still logged and sent as a metric.
      /// </summary>
      internal static void ShowInfoBar( ResourceCode resCode, bool reportError = true )
      {
         HandleError(
            ResourceHandler.GetErrorCode( resCode ),
            ResourceHandler.GetTextResourceUI( resCode ),
            ResourceHandler.GetTextResourceLog( resCode ),
            resCode.GetErrorLevel(),
            reportError,
            MessageViewMethod.ForceInfoBar );
      }

      [Obsolete]
      public static void HandleError( Exception exception, bool reportError, bool forceShow )
      {
         // An exception already marked handled returns at once, so nested callers do not log or
         // show it twice. The exception's own ReportException setting overrides the reportError
         // argument when it is set.
         var err = EnsureEncapsulation( exception );
         if( err.IsHandled )
         {
            return;
         }

         reportError = err.ReportException ?? reportError;
         err.IsHandled = true;

         HandleError( err.ErrorCode, err.FriendlyMessage, err.ToString(), err.Level, reportError, forceShow,
            false, false );
      }

      [Obsolete]
      internal static void HandleError( ResourceCode resCode, bool reportError, bool forceShow )
      {
         HandleError(
            ResourceHandler.GetErrorCode( resCode ),
            ResourceHandler.GetTextResourceUI( resCode ),
            ResourceHandler.GetTextResourceLog( resCode ),
            resCode.GetErrorLevel(),
            reportError,
            forceShow,
            false,
            false );
      }

      [Obsolete]
      public static void HandleError( string errorCode, string message, ErrorLevel level,
         bool reportError, bool forceShow, bool forceSeparateDialog, bool forceBar )
      {
         HandleError( errorCode, message, message, level, reportError, forceShow,
            forceSeparateDialog, forceBar );
      }

      [Obsolete]
      public static void HandleError( string errorCode, string displayMessage, string logMessage,
         ErrorLevel level, bool reportError, bool forceShow, bool forceSeparateDialog, bool forceBar )
      {
         var method = GetViewMethod( level, forceShow, forceSeparateDialog, forceBar );

         HandleError( errorCode, displayMessage, logMessage, level, reportError, method );
      }

      /// <summary>
      /// Below ERROR, nothing is shown unless forceShow is set; the force flags only pick dialog or
      /// bar for levels below ERROR. For example, WARNING with forceShow and forceBar gives
      /// ForceInfoBar, while ERROR or FATAL always gives DefaultForLevel.
      /// </summary>
      public static MessageViewMethod GetViewMethod( ErrorLevel level, bool forceShow = false,
         bool forceSeparateDialog = false, bool forceBar = false )
      {
         var method = !forceShow && level <= ErrorLevel.WARNING
            ? MessageViewMethod.None
            : MessageViewMethod.DefaultForLevel;

         if( method != MessageViewMethod.None && level < ErrorLevel.ERROR )
         {
            if( forceSeparateDialog )
            {
               method = MessageViewMethod.ForceDialog;
            }
            else if( forceBar )
            {
               method = MessageViewMethod.ForceInfoBar;
            }
         }

         return method;
      }

      public static void HandleError( Exception exception, bool reportError = true,
         MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         var err = EnsureEncapsulation( exception );
         if( err.IsHandled )
         {
            return;
         }

         reportError = err.ReportException ?? reportError;
         err.IsHandled = true;

         HandleError( err.ErrorCode, err.FriendlyMessage, err.ToString(), err.Level, reportError, method );
      }

      internal static void HandleError( ResourceCode resCode, bool reportError = true,
         MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         HandleError(
            ResourceHandler.GetErrorCode( resCode ),
            ResourceHandler.GetTextResourceUI( resCode ),
            ResourceHandler.GetTextResourceLog( resCode ),
            resCode.GetErrorLevel(),
            reportError,
            method );
      }

      internal static void HandleError( ResourceCode resCode, string additionalLogInfo, bool reportError = true,
         MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         HandleError(
            ResourceHandler.GetErrorCode( resCode ),
            ResourceHandler.GetTextResourceUI( resCode ),
            ResourceHandler.GetTextResourceLog( resCode ) + ( String.IsNullOrEmpty( additionalLogInfo )
               ? string.Empty
               : " " + additionalLogInfo ),
            resCode.GetErrorLevel(),
            reportError,
            method );
      }

      internal static void HandleError( ResourceCode resCode, Exception innerException,
         string additionalLogInfo, bool reportError = true, MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         HandleError(
            Encapsulate( resCode, innerException, additionalLogInfo ), reportError, method );
      }

      public static void HandleError( string errorCode, string message,
         ErrorLevel level, bool reportError, MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         HandleError( errorCode, message, message, level, reportError, method );
      }

      /// <summary>
      /// Order matters: the message is logged before it is shown, so a blocking message box still
      /// leaves a log entry, and the metric is sent last with whether the message was actually
      /// viewed.
      /// </summary>
      public static void HandleError( string errorCode, string displayMessage, string logMessage,
         ErrorLevel level, bool reportError, MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         LogError( errorCode, logMessage, level );

         bool wasViewed = ShowError( errorCode, displayMessage, level, reportError, method );

         MetricsHandler.TrySendErrorMetric(
            level, errorCode, displayMessage, logMessage, DateTime.UtcNow, wasViewed, false );
      }

      /// <summary>
      /// Returns whether the user saw anything. FATAL is shown as a dialog even when the method is
      /// None.
      /// </summary>
      private static bool ShowError( string errorCode, string displayMessage,
         ErrorLevel level, bool reportError, MessageViewMethod method = MessageViewMethod.DefaultForLevel )
      {
         if( level != ErrorLevel.FATAL && method == MessageViewMethod.None )
         {
            return false;
         }

         if( level < ErrorLevel.ERROR )
         {
            reportError = false; // Don't create or send reports of WARNINGs and INFOs
         }

         switch( level )
         {
            case ErrorLevel.INFO:
            case ErrorLevel.WARNING:
            case ErrorLevel.ERROR:
               if( method == MessageViewMethod.DefaultForLevel )
               {
                  method = GetDefaultViewMethod( level );
               }

               switch( method )
               {
                  case MessageViewMethod.PreferInfoBar:
                     // If the bar cannot be shown, for example with no browser instance, this
                     // falls back to a dialog, so PreferInfoBar always reports the message as
                     // shown.
                     if( !ShowErrorBar( errorCode, displayMessage, level, reportError ) )
                     {
                        ShowErrorDialog( errorCode, displayMessage, level, reportError );
                     }

                     return true;

                  case MessageViewMethod.ForceInfoBar:
                     // Unlike PreferInfoBar, there is no fallback here, so the result can be
                     // false.
                     return ShowErrorBar( errorCode, displayMessage, level, reportError );

                  case MessageViewMethod.PreferDialog:
                  case MessageViewMethod.ForceDialog:
                     ShowErrorDialog( errorCode, displayMessage, level, reportError );
                     return true;

                  default:
                     return false;
               }

            case ErrorLevel.FATAL:
               ShowErrorDialog( errorCode, displayMessage, level, reportError );
               return true;

            default:
               throw new ArgumentOutOfRangeException( nameof( level ), $"Unknown error level {level}" );
         }
      }

      /// <summary>
      /// FATAL forces a dialog, ERROR prefers a dialog, and INFO and WARNING prefer the info bar.
      /// </summary>
      private static MessageViewMethod GetDefaultViewMethod( ErrorLevel level )
      {
         switch( level )
         {
            case ErrorLevel.FATAL:
               return MessageViewMethod.ForceDialog;

            case ErrorLevel.ERROR:
               return MessageViewMethod.PreferDialog;

            case ErrorLevel.INFO:
            case ErrorLevel.WARNING:
               return MessageViewMethod.PreferInfoBar;

            default:
               throw new ArgumentOutOfRangeException( nameof( level ), level, null );
         }
      }

      public static void LogError( ResourceCode resCode )
      {
         TraceMessage( resCode.GetErrorCode(), ResourceHandler.GetTextResourceLog( resCode ), resCode.GetErrorLevel() );
      }

      /// <summary>
      /// Encapsulates into an MCCException and logs it.
      /// </summary>
      public static void LogError( Exception exception )
      {
         var err = EnsureEncapsulation( exception );
         TraceMessage( err.ErrorCode, err.ToString(), err.Level );
      }

      public static void LogError( ResourceCode resCode, Exception innerException )
      {
         var err = Encapsulate( resCode, innerException );
         TraceMessage( err.ErrorCode, err.ToString(), err.Level );
      }

      public static void LogError( string message, ErrorLevel level = ErrorLevel.INFO )
      {
         LogError( level.GetDefaultResourceCode().GetErrorCode(), message, level );
      }

      public static void LogError( string errorCode, string message, ErrorLevel level = ErrorLevel.INFO )
      {
         TraceMessage( errorCode, message, level );
      }

      /// <summary>
      /// The session log entry is added even when tracing is off, so reports still hold the
      /// history. The trace line has a UTC timestamp with four fractional digits, one of two tags
      /// chosen by IsConnect, and the level.
      /// </summary>
      private static void TraceMessage( string errorCode, string msg, ErrorLevel level )
      {
         var now = DateTime.UtcNow;
         AddToSessionLogs( new ReportLogEntry
         {
            ErrorCode = errorCode,
            ErrorLevel = level,
            Timestamp = now,
            Message = msg,
            TrackingCode = Guid.NewGuid()
         } );

         msg = now.ToString( "yyyy-MM-dd HH:mm:ss.ffff" ) + " " +
               ( ConfigManager.Runtime.IsConnect ? "MCC" : "MCCTRL" ) + " " + level + ": " + msg;

         if( !ConfigManager.Debug.EnableTrace )
         {
            return;
         }

         Trace.WriteLine( msg );
      }

      private static void CheckBlockLogSpamCondition()
      {
         SpamMessageCounter++;

         var now = DateTime.UtcNow;
         if( now - SpamCheckTimestamp > SpamCheckInterval )
         {
            if( SpamMessageCounter > SpamMessageMaxCount )
            {
               throw RenriRix.Factories.MCCExceptionFactory.CreateMCCException(
                  ResourceCode.ErrorDefault,
                  "(LOG SPAMMING DETECTED)",
                  "Log spamming detected!" );
            }

            SpamCheckTimestamp = now;
            SpamMessageCounter = 0;
         }
      }

      /// <summary>
      /// Works only when a browser instance exists; otherwise it returns false without showing
      /// anything. Only a shown message above WARNING updates LastShownError and, when asked,
      /// offers a report.
      /// </summary>
      internal static bool ShowErrorBar( string errorCode, string message,
         ErrorLevel level = ErrorLevel.INFO, bool reportError = false )
      {
         if( BrowserManager.HasInstance )
         {
            bool showed = BrowserManager.Instance.ShowMessage( message, level );

            if( showed && level > ErrorLevel.WARNING )
            {
               TryUpdateLastShownError( errorCode, message );

               if( reportError )
               {
                  CheckAndShowReportErrorDialog( level );
               }
            }

            return showed;
         }

         return false;
      }

      /// <summary>
      /// Each case shows a message box, which blocks until the user closes it. FATAL always offers
      /// a report whatever reportError says; ERROR offers it only when reportError is true; WARNING
      /// and INFO never update LastShownError.
      /// </summary>
      internal static void ShowErrorDialog( string errorCode, string message, ErrorLevel level = ErrorLevel.INFO, bool reportError = false )
      {
         switch( level )
         {
            case ErrorLevel.FATAL:
               MessageBox.Show( message, Title, MessageBoxButton.OK, MessageBoxImage.Error );
               TryUpdateLastShownError( errorCode, message );
               CheckAndShowReportErrorDialog( level );
               break;

            case ErrorLevel.ERROR:
               MessageBox.Show( message, Title, MessageBoxButton.OK, MessageBoxImage.Error );
               TryUpdateLastShownError( errorCode, message );
               if( reportError )
               {
                  CheckAndShowReportErrorDialog( level );
               }

               break;

            case ErrorLevel.WARNING:
               MessageBox.Show( message, Title, MessageBoxButton.OK, MessageBoxImage.Warning );
               break;

            case ErrorLevel.INFO:
               MessageBox.Show( message, Title, MessageBoxButton.OK, MessageBoxImage.Information );
               break;

            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// FATAL offers a report every time, but ERROR offers it only once per process, because
      /// FirstError is cleared before the dialog is shown. Other levels do nothing.
      /// </summary>
      private static void CheckAndShowReportErrorDialog( ErrorLevel level )
      {
         try
         {
            switch( level )
            {
               case ErrorLevel.FATAL:
                  ShowReportErrorDialogIfEnabled();
                  break;

               case ErrorLevel.ERROR:
                  if( FirstError )
                  {
                     FirstError = false;
                     ShowReportErrorDialogIfEnabled();
                  }

                  break;
            }
         }
         catch( Exception ex )
         {
            // Just catching unexpected exceptions here so HandleError wouldn't get out of control recursive loop or things like these
            LogError( ex );
         }
      }

      private static void ShowReportErrorDialogIfEnabled()
      {
         if( ConfigManager.Report.IsErrorReportingEnabled )
         {
            // The log names the error code of LastShownError, or "???" when none has been
            // recorded.
            LogError( $"Asking user to report the last error shown ({LastShownError?.ErrorCode ?? "???"}).",
               ErrorLevel.INFO );

            ShowReportErrorDialog();
         }
         else
         {
            LogError( "Error reporting is disabled.", ErrorLevel.INFO );
         }
      }

      private static void ShowReportErrorDialog()
      {
         string msg1 = ResourceHandler.GetTextResource( ResourceCode.InfoSendReportAfterError );
         string msg2 = ResourceHandler.GetTextResource( ResourceCode.InfoAskSendReportNow );
         string msg = msg1 + "\n\n" + msg2;

         MessageBoxResult res = MessageBox.Show( msg, Title, MessageBoxButton.YesNo, MessageBoxImage.Question );

         // Only an explicit Yes builds an Issue report and sends it; any other answer is only
         // logged.
         if( res == MessageBoxResult.Yes )
         {
            LogError( "User agreed to report the error.", ErrorLevel.INFO );

            var report = ReportHandler.CreateReport( ReportType.Issue );
            ReportHandler.SendReportViaEmail( report, true );
         }
         else
         {
            LogError( "User doesn't want to report the error.", ErrorLevel.INFO );
         }
      }

      /// <summary>
      /// An MCCException is returned unchanged, keeping its IsHandled and ReportException flags;
      /// anything else is wrapped as a new ErrorDefault exception.
      /// </summary>
      private static MCCException EnsureEncapsulation( Exception exception )
      {
         if( !(exception is MCCException err) )
         {
            err = Encapsulate( ResourceCode.ErrorDefault, exception,
               "An error which wasn't encapsulated in MCCException occurred!" );
         }

         return err;
      }

      private static MCCException Encapsulate( ResourceCode code, Exception innerException, string additionalLogInfo = null )
      {
         return RenriRix.Factories.MCCExceptionFactory.CreateMCCException(
            code, innerException, additionalLogInfo );
      }
   }
}
