/*
 * Per-subscription options: an id that defaults to a fresh hyphenated GUID, and a flag that
 * suppresses payload debug logging.
 */
using System;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal class WorkerSettings
    {
        public string WorkerId { get; set; } = Guid.NewGuid().ToString("D");

        public bool HasSensitivePayload { get; set; }
    }
}
