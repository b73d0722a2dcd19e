using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Newtonsoft.Json;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    /// <summary>
    /// A Repository which stores TargetAppEvents inheriting from TargetApplicationEventDto into a logfile
    /// </summary>
    class JsonTargetAppDtoRepo : ITargetAppEventDtoRepo
    {
        private ILogger m_Logger;
        private IStorage m_Storage;
        
        // Total count of requested events (let's be fast)
        public int ActualCountOfTargetAppEvents => this.m_Storage.GetAllItemCount;

        /// <summary>
        /// The logger may be null: LogEvent only calls it through ?., and the tests pass null.
        /// </summary>
        public JsonTargetAppDtoRepo(ILogger logger, IStorage storage)
        {
            m_Logger = logger;
            m_Storage = storage;
        }

        /// <summary>
        /// Adds a target application event to the storage
        /// </summary>
        /// <param name="targetAppEventDto">Target application event.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the target application event dto is null.
        /// </exception>        
        public void AddTargetAppEvent(TargetApplicationEventDto targetAppEventDto)
        {
            if (targetAppEventDto == null)
            {
                throw new ArgumentNullException(nameof(targetAppEventDto));
            }

            // write targetAppEventDto
            this.m_Storage.WriteItem(JsonConvert.SerializeObject(targetAppEventDto));
            // Logged after the write, so the count in the message includes this event.
            LogEvent(targetAppEventDto);
        }

        /// <summary>
        /// Gets the oldest target app events.
        /// </summary>
        /// <param name="numberOfEvents"></param>
        /// <returns>The oldest target app events in the repository.</returns>
        public IEnumerable<TargetApplicationEventDto> GetOldestTargetAppEvents(int numberOfEvents)
        {
            // Because of yield, storage is read only when the caller starts enumerating, not when
            // this method is called. Events are deserialized one at a time.
            var serItems = this.m_Storage.ReadOldestItems(numberOfEvents);
            foreach (string serItem in serItems)
            {
                yield return JsonConvert.DeserializeObject<TargetApplicationEventDto>(serItem);
            }
        }

        /// <summary>
        /// Gets all target app events contained in the repository.
        /// </summary>
        /// <returns>All target app events in the repository.</returns>
        public IEnumerable<TargetApplicationEventDto> GetAllTargetAppEvents()
        {
            // Reads all items by asking for the oldest N, where N is the count taken here. Items
            // added between the count and the read are not returned.
            int itemCount = this.ActualCountOfTargetAppEvents;

            // Unlike GetOldestTargetAppEvents, this builds the full list before returning.
            List<TargetApplicationEventDto> allTargetApplicationEventDtos = new List<TargetApplicationEventDto>();
            var serItems = this.m_Storage.ReadOldestItems(itemCount);
            foreach (string serItem in serItems)
            {
                allTargetApplicationEventDtos.Add(JsonConvert.DeserializeObject<TargetApplicationEventDto>(serItem));
            }
            return allTargetApplicationEventDtos;
        }


        /// <summary>
        /// Delete the oldest target events of the store.
        /// </summary>
        /// <param name="numberOfEvents">The number of target events to delete.</param>
        /// <returns> True if deletion was successful, false otherwise.</returns>
        public bool DeleteOldestTargetAppEvents(int numberOfEvents)
        {
            this.m_Storage.DeleteOldestItems(numberOfEvents);

            // Always returns true. Failures show up only as exceptions from the storage.
            return true;
        }

        /// <summary>
        /// Deletes all target app events.
        /// </summary>
        /// <returns> True if deletion was successful, false otherwise.</returns>
        public bool DeleteAllTargetAppEvents()
        {
            int itemCount = this.ActualCountOfTargetAppEvents;
            // With an empty store, DeleteOldestItems is never called with zero.
            if (itemCount > 0)
            {
                this.m_Storage.DeleteOldestItems(itemCount);
            }
            return true;
        }

        /// <summary>
        /// Expensive methode but used for functionaltests
        /// </summary>
        /// <param name="targetAppEventDto"></param>
        private void LogEvent(TargetApplicationEventDto targetAppEventDto)
        {
            Object eventname = string.Empty;
            targetAppEventDto.TryGetValue(TargetAppEventAttributes.EventName, out eventname);
            // Reads the storage count on every added event, which is why this logging is
            // expensive.
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Debug, $"TargetAppEvent: {eventname}, {this.ActualCountOfTargetAppEvents}");
        }
    }
}
