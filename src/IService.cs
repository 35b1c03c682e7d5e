/*
 * VehicleService implements it, raising OnServiceReady with itself once SetMainVehicle sets
 * MainVehicle.
 */
using System;

namespace TellaDor.Services
{
    public interface IService
    {
        bool IsServiceReady { get; }
        event Action<IService> OnServiceReady;
    }
}
