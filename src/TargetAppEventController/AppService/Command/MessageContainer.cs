/*
 * Holds one parsed pipe message: its command id, target app instance id, key/value data, and
 * whether parsing succeeded.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Command
{
    class MessageContainer
    {
        public bool IsValid { get; set; }
        public String CommandId { get; set; }

        public int TargetAppInstanceId { get; set; }

        public IDictionary<string, string> Data { get; set; }
    }
}
