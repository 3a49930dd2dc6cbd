/*
 * Wraps the process console for debug output: it opens and closes the console, writes lines
 * colored by their severity label, and reads input. Each Try method reports failure as false. The
 * open and close wrappers also log the exception, while the write and read wrappers drop it
 * silently.
 */
using RenriRix.Utils;
using System;

namespace RenriRix.Handlers
{
    class DebugConsoleHandler
    {
        public bool TryOpenConsole()
        {
            try
            {
                ConsoleUtils.CreateConsole();
                Console.Title = "Debug Console";
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }
            return false;
        }

        public bool TryCloseConsole()
        {
            try
            {
                ConsoleUtils.CloseConsole();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }
            return false;
        }

        public bool TryWriteLine(string str)
        {
            try
            {
                // A null string makes the color check throw, and this wrapper turns that into
                // false.
                WriteLine(str);
                return true;
            }
            catch (Exception) { };
            return false;
        }

        public void WriteLine(string str)
        {
            // The color is set before writing and never reset, so later Write calls keep the color
            // of the last line.
            SetTextColorBasedOnMessage(str);
            Console.WriteLine(str);
        }

        private void SetTextColorBasedOnMessage(string msg)
        {
            // Labels are checked in the order FATAL, ERROR, WARNING, INFO, so a message containing
            // both "ERROR:" and "FATAL:" is shown in magenta.
            if (msg.Contains("FATAL:"))
            {
                Console.ForegroundColor = ConsoleColor.Magenta;
            }
            else if (msg.Contains("ERROR:"))
            {
                Console.ForegroundColor = ConsoleColor.Red;
                // Within the ERROR, WARNING and INFO bands, a message that also contains the
                // listed code gets the darker shade; for example, "WARNING: W1351 ..." is dark
                // yellow.
                if (msg.Contains("E0351"))
                {
                    Console.ForegroundColor = ConsoleColor.DarkRed;
                }
            }
            else if (msg.Contains("WARNING:"))
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                if (msg.Contains("W1351"))
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                }
            }
            else if (msg.Contains("INFO:"))
            {
                Console.ForegroundColor = ConsoleColor.Gray;
                if (msg.Contains("I2351"))
                {
                    Console.ForegroundColor = ConsoleColor.DarkGray;
                }
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.Blue;
            }
        }

        public bool TryWrite(string str)
        {
            try
            {
                Write(str);
                return true;
            }
            catch (Exception) { };
            return false;
        }

        public void Write(string str)
        {
            Console.Write(str);
        }

        public bool TryReadLine(out string str)
        {
            str = null;
            try
            {
                // Console.ReadLine returns null once input has ended, and this still counts as
                // success, so callers must check str for null.
                str = ReadLine();
                return true;
            }
            catch (Exception) { };
            return false;
        }

        public string ReadLine()
        {
            string readLine = Console.ReadLine();
            return readLine;
        }
    }
}
