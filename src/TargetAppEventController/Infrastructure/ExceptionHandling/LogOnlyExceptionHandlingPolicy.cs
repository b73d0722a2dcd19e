/*
 * Implements the exception handling policy by writing each exception's message to the injected
 * logger as a warning under the TargetAppEventController component; nothing is rethrown or
 * recovered.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.ExceptionHandling
{
    /// <summary>
    /// Stupid type of exception handling, that simply logs the caught exceptions
    /// using the provided logger.
    /// </summary>
    class LogOnlyExceptionHandlingPolicy : IExceptionHandlingPolicy
    {
        private ILogger m_Logger;

        public LogOnlyExceptionHandlingPolicy(ILogger logger)
        {
            m_Logger = logger;
        }

        public void HandleExceptions(IEnumerable<Exception> exceptions)
        {
            // A null sequence is ignored rather than throwing, so callers may pass null when
            // nothing was caught.
            if (exceptions != null)
            {
                foreach (Exception e in exceptions)
                {
                    m_Logger.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Warning, e.Message);
                    // Only one level of inner exception is logged; messages nested deeper are not
                    // written.
                    if (e.InnerException != null)
                    {
                        m_Logger.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Warning, e.InnerException.Message);
                    }
                }
            }
        }
    }
}
