using System;
using VehicleDynamics;

namespace TellaDor.Services
{
    /// <summary>
    /// Holds the main vehicle; it is ready once the vehicle is set.
    /// </summary>
    public class VehicleService : IService
    {
        public bool IsServiceReady { get; private set; }
        public event Action<IService> OnServiceReady;
        public Vehicle MainVehicle { get; private set; }

        public void SetMainVehicle(Vehicle vehicle)
        {
            MainVehicle = vehicle;
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }
    }
}
