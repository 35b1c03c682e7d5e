using TellaDor.Services;
using TellaDor.Services.Telemetry;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// The services that the screen hands to its panels.
    /// </summary>
    public interface IHScreen
    {
        IDataBusService DataBus { get; }
        ITelemetryService Telemetry { get; }
        ICoroutineService CoroutineService { get; }
        VehicleService VehicleService { get; }
        IDriverTargetService DriverTargetService { get; }
        UserVehicleHelper UserVehicleHelper { get; }
    }
}
