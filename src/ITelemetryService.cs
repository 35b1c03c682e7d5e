/*
 * Reads a TelemetryId's float; TelemetryService returns false until SetValue stores that id.
 */
namespace TellaDor.Services.Telemetry
{
    public interface ITelemetryService
    {
        bool TryGetValue(TelemetryId id, out float value);
    }
}
