/*
 * Tests the brake-assistant lamp fed from the vehicle's device and from telemetry. They check the
 * colour for each mode, whether the lamp stays on or blinks, a panel set going before the vehicle
 * exists, and an out-of-range telemetry status.
 */
using System;
using System.Linq;
using System.IO;
using Example;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Xunit;

namespace Tests
{
    public class BrakeAssistantTests
    {
        [Fact]
        public void TheBusLampFollowsTheDevice()
        {
            Scene scene = new Scene();
            Image lamp = scene.Descriptor<HDES_BrakeAssistant>("HCOM_BrakeAssistantHandler").BrakeAssistant;
            scene.Run("brake status ENABLED", "brake mode GREEN");
            // Green leaves the lamp steadily on for all 30 traced frames.
            Assert.Equal(new[] { "1" }, Frames.Trace(30, lamp).Distinct());
            Assert.EndsWith("BrakeAssistant=on(GreenColor)", scene.Show("HCOM_BrakeAssistantHandler"));

            scene.Run("brake mode ORANGE", "brake status DISABLED");
            // The flag is taken before tracing, so the next two asserts show the lamp stays off
            // and its enabled flag does not change while disabled, even though ORANGE was set.
            bool enabled = lamp.enabled;
            Assert.Equal(new[] { "0" }, Frames.Trace(30, lamp).Distinct());
            Assert.Equal(enabled, lamp.enabled);

            // Disabled in the off half of a blink and enabled again, the lamp blinks on.
            scene.Run("brake status ENABLED", "brake mode ORANGE", "wait 0.35");
            // After 0.35 s the orange blink is in its off half.
            Assert.False(lamp.enabled);
            scene.Run("brake status DISABLED", "brake status ENABLED");
            // The first two periods, 9 frames each, show the blink starting again instead of the
            // lamp staying off.
            Assert.Equal(new[] { 9, 9 }, Frames.Periods(Frames.Trace(40, lamp)).GetRange(0, 2));
        }

        [Theory]
        [InlineData("YELLOW", "YellowColor", 12)]
        [InlineData("ORANGE", "OrangeColor", 9)]
        public void YellowAndOrangeBlink(string mode, string color, int frames)
        {
            Scene scene = new Scene();
            Image lamp = scene.Descriptor<HDES_BrakeAssistant>("HCOM_BrakeAssistantHandler").BrakeAssistant;
            scene.Run("brake status ENABLED", "brake mode " + mode);
            Assert.Contains("(" + color + ")", scene.Show("HCOM_BrakeAssistantHandler"));
            // Yellow traces 12 * 5 + 1 = 61 frames and orange 46, and the first three periods are
            // checked against 12 and 9 frames.
            Assert.Equal(new[] { frames, frames, frames }, Frames.Periods(Frames.Trace(frames * 5 + 1, lamp)).GetRange(0, 3));
            scene.Run("brake mode RED");
            Assert.Equal(new[] { "1" }, Frames.Trace(30, lamp).Distinct());
        }

        [Fact]
        public void APanelSetGoingBeforeTheVehicleFollowsTheDeviceOnceTheVehicleIsSet()
        {
            Scene scene = new Scene(false);
            // This Tick runs HScreen.Start, so the panels are set going before any main vehicle is
            // set.
            StandInEngine.Tick(Scene.Frame);
            scene.Run("brake status ENABLED", "brake mode RED");
            Assert.EndsWith("BrakeAssistant=off", scene.Show("HCOM_BrakeAssistantHandler"));
            scene.Start();
            // scene.Start makes the lamp pick up the RED mode that the device already holds.
            Assert.EndsWith("BrakeAssistant=on(RedColor)", scene.Show("HCOM_BrakeAssistantHandler"));

            Scene withoutDevice = new Scene(false);
            StandInEngine.Tick(Scene.Frame);
            // A new Vehicle has no interior components, so GetInteriorComponent finds no device
            // and the lamp stays off.
            withoutDevice.Screen.VehicleService.SetMainVehicle(new Vehicle());
            Assert.EndsWith("BrakeAssistant=off", withoutDevice.Show("HCOM_BrakeAssistantHandler"));
        }

        [Fact]
        public void TheTelemetryLampFollowsStatusAndModeAndAStatusWithoutMemberIsReported()
        {
            Scene scene = new Scene();
            Image lamp = scene.Descriptor<HDES_BrakeAssistant>("HCOM_PI_BrakeAssistantHandler").BrakeAssistant;
            // Status 1 and mode 2 stand for ENABLED and YELLOW, which blinks with 12-frame periods
            // across 52 frames.
            scene.Run("tel BrakeAssistantStatus 1", "tel BrakeAssistantMode 2");
            Assert.Equal(new[] { 12, 12 }, Frames.Periods(Frames.Trace(52, lamp)));
            Assert.Contains("(YellowColor)", scene.Show("HCOM_PI_BrakeAssistantHandler"));

            scene.Run("tel BrakeAssistantStatus 0", "tel BrakeAssistantMode 0", "wait 0.1");
            bool enabled = lamp.enabled;
            scene.Run("wait 0.5");
            Assert.True(enabled && lamp.enabled);
            Assert.Contains("(DefaultColor)", scene.Show("HCOM_PI_BrakeAssistantHandler"));

            // StandInEngine prints exceptions to the console and keeps running the frame loop, so
            // the output is captured to check for one.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                // Status 5 lies beyond the Status enum's two members; the speedometer panel still
                // updates afterwards.
                scene.Run("tel BrakeAssistantStatus 5", "tel Velocity 100", "wait 2");
            }
            finally
            {
                // Restored in finally so that later tests print to the real console.
                Console.SetOut(console);
            }
            Assert.Contains("ArgumentOutOfRangeException", printed.ToString());
            Assert.EndsWith("Needle=-135.0", scene.Show("HCOM_PI_SpeedometerHandler"));
        }
    }
}
