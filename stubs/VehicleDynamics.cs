// Stand-in for the simulator's vehicle model (VehicleDynamics), which is not part of the HUD and
// is not rebuilt: the brake-assistant device, the vehicle's interior components, the gauges'
// settings and the breakdowns, as far as the HUD calls them.
using System;
using System.Collections.Generic;

namespace VehicleDynamics
{
    public interface IBrakeAssistantDevice
    {
        event Action<BrakeAssistantDevice.Status> OnBrakeAssitantStatus;
        event Action<BrakeAssistantDevice.Mode> OnBrakeAssitantMode;
        BrakeAssistantDevice.Status CurrentState { get; }
        BrakeAssistantDevice.Mode CurrentMode { get; }
    }

    /// <summary>
    /// Setting CurrentState or CurrentMode raises its event.
    /// </summary>
    public class BrakeAssistantDevice : IBrakeAssistantDevice
    {
        public enum Status
        {
            DISABLED,
            ENABLED
        }

        public enum Mode
        {
            DEFAULT,
            GREEN,
            YELLOW,
            ORANGE,
            RED
        }

        private Status _currentState;
        private Mode _currentMode;

        public event Action<Status> OnBrakeAssitantStatus;
        public event Action<Mode> OnBrakeAssitantMode;

        public Status CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                if (OnBrakeAssitantStatus != null) OnBrakeAssitantStatus(value);
            }
        }

        public Mode CurrentMode
        {
            get { return _currentMode; }
            set
            {
                _currentMode = value;
                if (OnBrakeAssitantMode != null) OnBrakeAssitantMode(value);
            }
        }
    }

    public class Vehicle
    {
        public readonly Dynamics Dynamics = new Dynamics();
    }

    public class Dynamics
    {
        public readonly List<object> InteriorComponents = new List<object>();

        /// <summary>
        /// The first interior component of type T, or null.
        /// </summary>
        public T GetInteriorComponent<T>() where T : class
        {
            foreach (object component in InteriorComponents)
            {
                if (component is T) return (T) component;
            }
            return null;
        }
    }

    /// <summary>
    /// A motor vehicle's gauge settings; the tachometer's share the speedometer's type.
    /// </summary>
    public class SpeedSerializedSettings
    {
        public class Settings
        {
            public float ValueMax;
        }

        public Settings SpeedSettings = new Settings();
        public Settings RpmSettings = new Settings();
    }
}

namespace VehicleDynamics.Breakdown
{
    public enum Id
    {
        EngineFailure,
        Overheating,
        ServiceBrake,
        SteeringSystemFailure,
        ClutchBroken,
        Puncture,
        SuspensionFailure,
        WheelMisalignment,
        LockedDoors
    }

    public class Breakdown
    {
        public Id Id;
        public bool IsBrokenDown;
    }
}
