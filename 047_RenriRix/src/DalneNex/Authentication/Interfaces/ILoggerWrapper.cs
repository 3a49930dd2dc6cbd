/*
 * Declares a logging facade with six severity levels, from Verbose up to Fatal. Each level has two
 * overloads: one takes a plain message, the other takes an exception plus a message.
 */
using System;

namespace DalneNex.Authentication.Interfaces
{
    internal interface ILoggerWrapper
    {
        void Verbose(string message);
        void Verbose(Exception ex, string message);
        void Debug(string message);
        void Debug(Exception ex, string message);
        void Information(string message);
        void Information(Exception ex, string message);
        void Warning(string message);
        void Warning(Exception ex, string message);
        void Error(string message);
        void Error(Exception ex, string message);
        void Fatal(string message);
        void Fatal(Exception ex, string message);
    }
}
