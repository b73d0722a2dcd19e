/*
 * Line-based item store: count items, append one, and read or delete a given number from the
 * oldest end.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal interface IStorage
    {
        int GetAllItemCount { get; }
        void WriteItem(string serializedItem);
        IEnumerable<string> ReadOldestItems(int count);
        void DeleteOldestItems(int count);
    }
}
