/*
 * Parses a JSON text into a MessageContainer and sets IsValid to true on success. Any exception is
 * swallowed and yields a container flagged invalid.
 */
using System;
using Newtonsoft.Json;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Command
{
    class MessageConverter
    {
        public MessageContainer Convert(string message)
        {
            MessageContainer data;
            try
            {
                data = new MessageContainer();
                JsonConvert.PopulateObject(message, data);
                data.IsValid = true;
            }
            catch (Exception)
            {
                // Uses a fresh container so that fields partly filled before the parse failed are
                // thrown away.
                data = new MessageContainer();
                data.IsValid = false;
            }

            return data;
        }
    }
}
