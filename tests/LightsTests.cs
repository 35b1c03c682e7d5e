/*
 * Tests the two lights panels: HCOM_LightsHandler fed by the bus and HCOM_PI_LightsHandler fed by
 * telemetry. The tests check the lamp test when the key leaves -1, steady lamps, and blinker loops
 * run through the coroutine service. They also cover lamps held dark with the key at 1 until the
 * engine runs, and a panel that has no left blinker image.
 */
using Example;
using TellaDor.HUD;
using Xunit;

namespace Tests
{
    public class LightsTests
    {
        [Fact]
        public void TheBusLightsPanelShowsItsLampsAndBlinksThroughTheCoroutineService()
        {
            Scene scene = new Scene();
            HDES_TP_Lights lights = scene.Descriptor<HDES_TP_Lights>("HCOM_LightsHandler");
            // The key leaving -1 starts the lamp test, so every lamp is on.
            scene.Run("bus IgnitionKey 0");
            Assert.DoesNotContain("=off", scene.Show("HCOM_LightsHandler"));
            scene.Run("wait 2", "bus BeamLights true", "bus PositionLights true");
            // Once the test is over, only the lamps whose bus keys are set stay lit.
            Assert.Equal("HCOM_LightsHandler: BeamLights=on FullBeamLights=off PositionLights=on LeftBlinker=off RightBlinker=off FrontFogLights=off RearFogLights=off Warning=off lightsFailure=off", scene.Show("HCOM_LightsHandler"));

            scene.Run("bus LeftBlinkerLights true");
            // The left blinker changes every 18 frames and is lit in 36 of 72, while the right one
            // stays dark.
            string[] trace = Frames.Trace(72, lights.LeftBlinker, lights.RightBlinker);
            Assert.Equal(new[] { 18, 18, 18 }, Frames.Periods(trace));
            Assert.Equal(36, Frames.Count(trace, "10"));

            // The warning lamp stays lit while both blinkers blink together. So the trace holds
            // only "111" and "001", 36 frames each.
            scene.Run("bus WarningLights true");
            trace = Frames.Trace(72, lights.LeftBlinker, lights.RightBlinker, lights.Warning);
            Assert.Equal(36, Frames.Count(trace, "111"));
            Assert.Equal(36, Frames.Count(trace, "001"));

            // A loop ends at its next wake-up.
            scene.Run("bus WarningLights false", "bus LeftBlinkerLights false", "wait 0.3");
            Assert.Equal(36, Frames.Count(Frames.Trace(36, lights.LeftBlinker, lights.RightBlinker), "00"));

            // Switched off and on within a phase, the left side keeps one loop, in step under hazard.
            scene.Run("bus LeftBlinkerLights true", "wait 0.1", "bus LeftBlinkerLights false", "wait 0.05", "bus LeftBlinkerLights true", "wait 0.1", "bus WarningLights true");
            trace = Frames.Trace(72, lights.LeftBlinker, lights.RightBlinker);
            // Every frame shows both blinkers in the same state, so the left side did not keep a
            // loop out of step with the hazard blink.
            Assert.Equal(72, Frames.Count(trace, "11") + Frames.Count(trace, "00"));
        }

        [Fact]
        public void TheTelemetryLightsPanelRunsItsLampTestAndLightsOnlyExactlyOne()
        {
            Scene scene = new Scene();
            HDES_TP_Lights lights = scene.Descriptor<HDES_TP_Lights>("HCOM_PI_LightsHandler");
            // Telemetry's key starts only the telemetry panel's test; the bus panel stays dark.
            scene.Run("tel IgnitionKey 0", "wait 0.1");
            Assert.DoesNotContain("=off", scene.Show("HCOM_PI_LightsHandler"));
            Assert.DoesNotContain("=on", scene.Show("HCOM_LightsHandler"));

            // A DipLights value of 0.5 does not light the beam lamp. Indicators 1 blinks the left
            // side alone, lit in 18 of 36 frames.
            scene.Run("wait 2", "tel DipLights 0.5", "tel Indicators 1", "wait 0.1");
            Assert.False(Scene.IsOn(lights.BeamLights));
            Assert.Equal(18, Frames.Count(Frames.Trace(36, lights.LeftBlinker, lights.RightBlinker), "10"));
            // Indicators 2 moves the blinking to the right side.
            scene.Run("tel Indicators 2", "wait 0.3");
            Assert.Equal(18, Frames.Count(Frames.Trace(36, lights.LeftBlinker, lights.RightBlinker), "01"));
            // Indicators 0 stops both blinkers; after 0.4 s their loops have ended. DipLights 1
            // lights the beam lamp in all 36 frames.
            scene.Run("tel Indicators 0", "tel DipLights 1", "wait 0.4");
            Assert.Equal(36, Frames.Count(Frames.Trace(36, lights.LeftBlinker, lights.RightBlinker, lights.BeamLights), "001"));

            // A failure held off with the key at 1 shows once the engine runs.
            scene.Run("tel IgnitionKey 1", "tel LightsFailure 1", "wait 0.1");
            Assert.False(Scene.IsOn(lights.lightsFailure));
            // Once the engine runs, the held failure lights within a frame or so.
            scene.Run("tel EngineRunning 1", "wait 0.02");
            Assert.True(Scene.IsOn(lights.lightsFailure));
        }

        [Fact]
        public void APanelWithoutALeftBlinkerPassesItOver()
        {
            // Both panels lose their left blinker image before Start. The other lamps, and the
            // warning lamp that blinks with both sides, must still work.
            Scene scene = new Scene(false);
            scene.Descriptor<HDES_TP_Lights>("HCOM_LightsHandler").LeftBlinker = null;
            scene.Descriptor<HDES_TP_Lights>("HCOM_PI_LightsHandler").LeftBlinker = null;
            scene.Start();
            scene.Run("tel IgnitionKey 0", "bus IgnitionKey 0", "wait 2.1", "tel Indicators 1", "tel FrontFogLights 1", "wait 0.02");
            Assert.Contains("FrontFogLights=on", scene.Show("HCOM_PI_LightsHandler"));
            scene.Run("bus LeftBlinkerLights true", "bus WarningLights true");
            Assert.Contains("Warning=on", scene.Show("HCOM_LightsHandler"));
        }

        [Fact]
        public void TheKeyLeavingMinusOneRunsTheLampTestAndGoingBackCancelsIt()
        {
            Scene scene = new Scene();
            HDES_TP_Lights lights = scene.Descriptor<HDES_TP_Lights>("HCOM_LightsHandler");
            // Turning the key back to -1 one second into the test darkens every lamp at once.
            scene.Run("bus BeamLights true", "bus IgnitionKey 0", "wait 1", "bus IgnitionKey -1");
            Assert.DoesNotContain("=on", scene.Show("HCOM_LightsHandler"));
            // The test's 2 s end passes without lighting anything again, though BeamLights is
            // still set on the bus.
            scene.Run("wait 1.5");
            Assert.False(Scene.IsOn(lights.BeamLights));

            // The key leaving -1 again starts a new test, which lights even lamps whose keys are
            // off.
            scene.Run("bus IgnitionKey 0");
            Assert.True(Scene.IsOn(lights.FullBeamLights));
            scene.Run("wait 2", "bus IgnitionKey 1");
            // After the test, only BeamLights, still set on the bus, stays lit.
            Assert.Equal("HCOM_LightsHandler: BeamLights=on FullBeamLights=off PositionLights=off LeftBlinker=off RightBlinker=off FrontFogLights=off RearFogLights=off Warning=off lightsFailure=off", scene.Show("HCOM_LightsHandler"));

            // With the key at 1 and the engine off the failure lamp and the blinkers stay dark.
            scene.Run("bus LightsFailure true", "bus RightBlinkerLights true");
            // Both lamps are dark in all 36 frames while the engine is off.
            Assert.Equal(36, Frames.Count(Frames.Trace(36, lights.lightsFailure, lights.RightBlinker), "00"));
            scene.Run("bus EngineRunning true");
            // Once the engine runs, the failure lamp lights; clearing the failure darkens it.
            Assert.True(Scene.IsOn(lights.lightsFailure));
            scene.Run("bus LightsFailure false");
            Assert.False(Scene.IsOn(lights.lightsFailure));
        }
    }
}
