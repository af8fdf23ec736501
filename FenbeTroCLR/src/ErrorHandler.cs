using System;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;

namespace FenbeTro.CLR {
    /// <summary>
    /// Static ErrorHandler that handles errors.
    /// Substiture for try-catch blocks
    /// </summary>
    public class ErrorHandler {
        /// <summary>
        /// Global policy chosen with setErrorHandling; the default shows a message box with logging
        /// off.
        /// </summary>
        public enum ErrorHandlingType { Throw, DisplayMessage, Silence };

        /// <summary>
        /// Error handling type.
        /// </summary>
        static ErrorHandlingType ms_type = ErrorHandlingType.DisplayMessage;

        /// <summary>
        /// Log exceptions?
        /// </summary>
        static bool ms_log = false;

        /// <summary>
        /// Handles an error according to the error handling type.
        /// </summary>
        /// <param name="file">The CPP filename where the error occured</param>
        /// <param name="lineNum">The line number where the error occured (int)</param>
        /// <param name="classFunc">The class and function where the error occured as string "Class::function()"</param>
        /// <param name="error">An exception</param>
        public static void handleError(
            string file,
            int lineNum,
            string classFunc,
            System.Exception error) {

            // Log?
            if (ms_log)
                logError(file, lineNum, classFunc, error);

            // Handle..
            switch (ms_type) {
                case ErrorHandlingType.Throw:
                    // Rethrowing the passed exception with throw error resets its stack trace to
                    // this point.
                    throw error;

                case ErrorHandlingType.DisplayMessage:
                    displayMsg(file, lineNum, classFunc, error);
                    break;

                // Silence, and any unlisted value, drops the error; logging above has already run
                // if enabled.
                default:
                    // Do nothing / silence
                    break;
            }
        }

        /// <summary>
        /// Displays an error message box.
        /// </summary>
        public static void displayMsg(
            string file,
            int lineNum,
            string classFunc,
            System.Exception error) {

            // Display error message
            string line = "\n\n";
            // Fields are separated by blank lines; only the exception message is shown, not its
            // type or stack.
            string errorMessage = "Exception in file " + file +
                ":" +
                lineNum.ToString() +
                line +
                classFunc +
                line +
                error.Message;
            MessageBox.Show(errorMessage,
                "Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Logs an error to the log file.
        /// </summary>
        public static void logError(
            string file,
            int lineNum,
            string classFunc,
            System.Exception error) {

            // Create log instance
            string path = Application.UserAppDataPath + @"\" + @"Exceptions.log";
            // The log is opened and disposed for each entry, so nothing stays open between errors.
            using (Log log = new Log(path)) {

                // Log
                string sep = " ==> ";
                // A single line per error, parts joined by " ==> ".
                log.write("Exception in file " + file + ":" +
                    lineNum.ToString() + sep +
                    classFunc + sep +
                    error.Message);
            }
        }

        /// <summary>
        /// Set the error handling type.
        /// </summary>
        public static void setErrorHandling(
            ErrorHandlingType type,
            bool log) {

            // Set
            ms_type = type;
            // Static fields with no locking, so this should be set before errors can occur on
            // other threads.
            ms_log = log;
        }
    }
}
