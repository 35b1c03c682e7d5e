/*
 * Names the data bus's channels. The panels subscribe by these keys, and the example's bus command
 * parses them by their exact, case-sensitive names.
 */
namespace TellaDor
{
    /// <summary>
    /// The keys of the in-game data bus.
    /// </summary>
    public enum DataBusKey
    {
        Velocity,
        EngineRpm,
        EngineRunning,
        IgnitionKey,
        Breakdown,
        BatteryFailure,
        MotorOilPressure,
        DumpPosition,
        FillRate,
        Retarder,
        BrakeAssistantStatus,
        PositionLights,
        BeamLights,
        FullBeamLights,
        FrontFogLights,
        RearFogLights,
        LeftBlinkerLights,
        RightBlinkerLights,
        WarningLights,
        LightsFailure,
        FrontWorkLights,
        BackWorkLights
    }
}
