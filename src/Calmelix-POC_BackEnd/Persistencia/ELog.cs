/*
 * Writes one error line to standard error: a local timestamp in sortable yyyy-MM-ddTHH:mm:ss form,
 * then the method name, then the message.
 */
using System;

namespace Persistencia
{
    public static class ELog
    {
        public static void LogErrorWithByMethod(string message, string method)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("s") + " " + method + ": " + message);
        }
    }
}
