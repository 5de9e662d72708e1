using System;

namespace Sybevan.Logs
{
    /// <summary>
    /// The suite's error log: errors are written to the standard error output.
    /// </summary>
    public static class TWLogs
    {
        public static void TraceError(Exception p_Exception)
        {
            Console.Error.WriteLine("Error: " + p_Exception);
        }
    }
}
