using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Holds the last value of each id, set by whatever feeds the telemetry.
    /// </summary>
    public class TelemetryService : ITelemetryService
    {
        private readonly Dictionary<TelemetryId, float> _values = new Dictionary<TelemetryId, float>();

        public void SetValue(TelemetryId id, float value)
        {
            _values[id] = value;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            return _values.TryGetValue(id, out value);
        }
    }
}
