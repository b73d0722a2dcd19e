/*
 * Declares one hook that takes a whole batch of exceptions to handle together.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface IExceptionHandlingPolicy
    {
        void HandleExceptions(IEnumerable<Exception> exceptions);
    }
}
