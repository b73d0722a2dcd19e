/*
 * An event DTO is simply a dictionary from attribute names to values of any type.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public class TargetApplicationEventDto : Dictionary<string, Object>
    {
    }
}
