namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// Where a gauge reads its value: GAME from the data bus, PI from telemetry.
    /// </summary>
    public enum Mode
    {
        GAME,
        PI
    }
}
