/*
 * Collects build error messages raised by an MSBuild event source into a list and echoes each one
 * to standard error with an "err: " prefix. Initialize must be given the event source before any
 * errors are raised. Errors returns the same list the handler appends to, so callers also see
 * messages added later.
 */
using System;
using System.Collections.Generic;

using Microsoft.Build.Framework;

namespace AssetsBuilder
{
    class ErrorLogger : ILogger
    {
        List<string> errors = new List<string>();

        LoggerVerbosity verbosity = LoggerVerbosity.Normal;
        string parameters;

        public void Initialize(IEventSource eventSource)
        {
            // A null source leaves the logger attached to nothing, so Errors stays empty.
            if (eventSource != null)
            {
                eventSource.ErrorRaised += new BuildErrorEventHandler(ErrorRaised);
            }

        }

        public void Shutdown()
        {
        }

        void ErrorRaised(object sender, BuildErrorEventArgs e)
        {
            errors.Add(e.Message);
            Console.Error.WriteLine("err: " + e.Message);
        }

        void StatusEventRaised(object sender, BuildStatusEventArgs e)
        {
            Console.WriteLine("info: " + e.Message);
        }

        public List<string> Errors
        {
            get { return errors; }
        }

        string ILogger.Parameters
        {
            set { parameters = value; }
            get { return parameters; }
        }

        LoggerVerbosity ILogger.Verbosity
        {
            set { verbosity = value; }
            get { return verbosity; }
        }
    }
}
