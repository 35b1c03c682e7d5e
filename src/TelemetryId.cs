namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// The values that telemetry reports, each as a float.
    /// </summary>
    public enum TelemetryId
    {
        Velocity,
        EngineRpm,
        EngineRunning,
        IgnitionKey,
        BrakeAssistantStatus,
        BrakeAssistantMode,
        PositionLights,
        DipLights,
        HighBeam,
        Indicators,
        FrontFogLights,
        RearFogLights,
        WarningLights,
        LightsFailure
    }
}
