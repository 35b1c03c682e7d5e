/*
 * Checks the breakdown handler's icons through a Scene driven by "bus", "breakdown" and "wait"
 * commands and read back as one line of text. One test follows the icons through the ignition
 * key's positions and the engine; the other times how the locked-doors icon holds the shared
 * default image off for 3 seconds.
 */
using Example;
using Xunit;

namespace Tests
{
    public class BreakdownTests
    {
        [Fact]
        public void TheBreakdownIconsFollowTheBreakdownsWhileTheKeyAllows()
        {
            Scene scene = new Scene();
            // With the key at 0 the default image lights and names, in brackets, the most recent
            // breakdown that has no icon of its own.
            scene.Run("bus IgnitionKey 0", "breakdown Puncture true");
            Assert.Contains("DefaultImage=on(Puncture)", scene.Show("HCOM_BreakdownHandler"));
            scene.Run("breakdown ClutchBroken true");
            Assert.Contains("DefaultImage=on(ClutchBroken)", scene.Show("HCOM_BreakdownHandler"));
            // ServiceBrake and SteeringSystemFailure have their own icons, and here the default
            // image is off while they show.
            scene.Run("breakdown ClutchBroken false", "breakdown ServiceBrake true", "breakdown SteeringSystemFailure true");
            Assert.Contains("DefaultImage=off ServiceBrake=on(ServiceBrake) SteeringSystemFailure=on(SteeringSystemFailure)", scene.Show("HCOM_BreakdownHandler"));

            // With the key at 1 and the engine not running, the default image still names the
            // breakdown but stays off.
            scene.Run("bus IgnitionKey 1", "breakdown Puncture true");
            Assert.Contains("DefaultImage=off(Puncture)", scene.Show("HCOM_BreakdownHandler"));
            scene.Run("bus EngineRunning true", "breakdown WheelMisalignment true");
            Assert.Contains("DefaultImage=on(WheelMisalingnment)", scene.Show("HCOM_BreakdownHandler"));
            // Turning the key back to -1 darkens every icon, whatever breakdowns are still set.
            scene.Run("bus IgnitionKey -1");
            Assert.DoesNotContain("=on", scene.Show("HCOM_BreakdownHandler"));
        }

        [Fact]
        public void LockedDoorsShowFor3SecondsWithTheSharedIconHiddenMeanwhile()
        {
            Scene scene = new Scene();
            // At 2.9 s the locked-doors icon is still up and the default image waits behind it; by
            // 3.1 s they have swapped.
            scene.Run("bus IgnitionKey 0", "breakdown SuspensionFailure true", "breakdown LockedDoors true", "wait 2.9");
            Assert.Contains("DefaultImage=off(SuspensionFailure)", scene.Show("HCOM_BreakdownHandler"));
            Assert.Contains("LockedDoors=on", scene.Show("HCOM_BreakdownHandler"));
            scene.Run("wait 0.2");
            Assert.Contains("DefaultImage=on(SuspensionFailure)", scene.Show("HCOM_BreakdownHandler"));
            Assert.Contains("LockedDoors=off", scene.Show("HCOM_BreakdownHandler"));
        }
    }
}
