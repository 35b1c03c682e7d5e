// Stand-in for the simulator's vehicle database (VehicleDatabase), which is not part of the HUD and
// is not rebuilt: the user's motor vehicle and its serialized settings.
using VehicleDynamics;

namespace VehicleDatabase
{
    public class UserVehicleHelper
    {
        public MotorVehicle MotorVehicle;
    }

    public class MotorVehicle
    {
        public SpeedSerializedSettings SerializedSettings = new SpeedSerializedSettings();
    }
}
