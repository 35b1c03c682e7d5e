/*
 * Drives the DP failures, indicators and lights panels and the BDZP work-light panel through Scene
 * commands. Each is checked either as its text summary or frame by frame through Frames.Trace.
 * Blinking lamps show as periods of 18 frames, the 0.3 s phases named in the tests' own comments.
 * The failures tests also check when the caution lamp's blink loop starts, carries on and stops.
 * They check how that loop behaves when failures come and go or arrive during the lamp test.
 */
using System.Linq;
using Example;
using TellaDor.HUD;
using Xunit;

namespace Tests
{
    public class DPTests
    {
        [Fact]
        public void TheFailuresPanelLightsItsFailuresAndBlinksTheCautionLamp()
        {
            Scene scene = new Scene();
            HDES_DP_Failures failures = scene.Descriptor<HDES_DP_Failures>("DPFailuresHandler");
            // Turning the key from -1 to 0 starts the lamp test, so no lamp is off.
            scene.Run("bus IgnitionKey 0");
            Assert.DoesNotContain("=off", scene.Show("DPFailuresHandler"));
            // After the 2 s test, a dump position of 0.04 is still too low to light the tipper
            // lamp.
            scene.Run("wait 2", "bus DumpPosition 0.04");
            Assert.DoesNotContain("=on", scene.Show("DPFailuresHandler"));

            // Raising the position to 0.05 lights the tipper lamp, and the two breakdowns light
            // their own lamps.
            scene.Run("bus DumpPosition 0.05", "breakdown EngineFailure true", "breakdown Overheating true");
            // Over 72 frames the three failure lamps stay lit while the caution lamp changes every
            // 18 frames. So all four read "1111" in exactly 36 frames, half the trace.
            string[] trace = Frames.Trace(72, failures.TipperPositionFailure, failures.EngineFailure, failures.WaterOverheating, failures.Caution);
            Assert.Equal(new[] { 18, 18, 18 }, Frames.Periods(trace));
            Assert.Equal(36, Frames.Count(trace, "1111"));

            // Everything is cleared and the key is set to 1 with the engine not running, so the
            // next failure has to stay dark.
            scene.Run("breakdown EngineFailure false", "breakdown Overheating false", "bus DumpPosition 0", "bus IgnitionKey 1", "wait 0.3");
            scene.Run("bus BatteryFailure true");
            Assert.DoesNotContain("=on", scene.Show("DPFailuresHandler"));
        }

        [Fact]
        public void TheCautionLampBlinksInOneLoopWhileAnyFailureStays()
        {
            Scene scene = new Scene();
            HDES_DP_Failures failures = scene.Descriptor<HDES_DP_Failures>("DPFailuresHandler");
            scene.Run("bus IgnitionKey 0", "wait 2", "bus BatteryFailure true", "wait 0.1", "bus MotorOilPressure true", "wait 0.35");
            // The lamp is in its dark 0.3 s; a second loop would light it at once.
            Assert.False(Scene.IsOn(failures.Caution));
            // A third failure joins the running loop rather than starting a new one, so the lamp
            // stays in its dark phase.
            scene.Run("breakdown EngineFailure true");
            Assert.False(Scene.IsOn(failures.Caution));
            Assert.Equal(new[] { 18, 18, 18 }, Frames.Periods(Frames.Trace(72, failures.Caution)));
            // After every failure clears and 0.3 s passes, the loop has stopped and the lamp stays
            // dark for all 36 frames.
            scene.Run("bus BatteryFailure false", "bus MotorOilPressure false", "breakdown EngineFailure false", "wait 0.3");
            Assert.Equal(new[] { "0" }, Frames.Trace(36, failures.Caution).Distinct());
            // Cleared and raised again before the loop wakes, the lamp starts a whole blink.
            scene.Run("bus BatteryFailure true", "wait 0.1", "bus BatteryFailure false", "wait 0.05", "bus BatteryFailure true");
            // All 17 frames lit means the blink restarted from the start of its lit phase.
            Assert.Equal(new[] { "1" }, Frames.Trace(17, failures.Caution).Distinct());
            scene.Run("bus BatteryFailure false", "wait 0.3");

            // A failure during the lamp test starts the loop that the end of the test keeps.
            scene.Run("bus IgnitionKey -1", "bus IgnitionKey 0", "wait 1", "breakdown Overheating true", "wait 1.05");
            // The failure 1 s into the test is followed by 1.05 s of waiting, which lands in the
            // loop's dark phase rather than in a lamp left lit by the test.
            Assert.False(Scene.IsOn(failures.Caution));
            Assert.Equal(new[] { 18, 18, 18 }, Frames.Periods(Frames.Trace(72, failures.Caution)));
        }

        [Fact]
        public void TheIndicatorsPanelDrawsItsBars()
        {
            Scene scene = new Scene();
            scene.Run("bus FillRate 60", "bus IgnitionKey 0");
            // During the lamp test every bar reads 5/5 and the retarder icon is lit, whatever the
            // fill rate is.
            Assert.Equal("DPIndicatorsHandler: FuelBar=5/5 WaterTemperatureBar=5/5 ConverterOilTemperatureBar=5/5 HydraulicOilTemperatureBar=5/5 Retarder=5/5 RetarderOilTemperature=5/5 RetarderIcon=on", scene.Show("DPIndicatorsHandler"));
            // After the test the bars show their sources: a fill rate of 60 gives 3/5 and a
            // retarder value of 5 gives 3/5. The overheating breakdown brings the temperature bars
            // to 4/5 or 5/5.
            scene.Run("wait 2", "bus Retarder 5", "breakdown Overheating true");
            Assert.Equal("DPIndicatorsHandler: FuelBar=3/5 WaterTemperatureBar=5/5 ConverterOilTemperatureBar=4/5 HydraulicOilTemperatureBar=4/5 Retarder=3/5 RetarderOilTemperature=4/5 RetarderIcon=on", scene.Show("DPIndicatorsHandler"));
            // Turning the key to -1 empties every bar and icon, even though the fill rate changes.
            scene.Run("bus IgnitionKey -1", "bus FillRate 80");
            Assert.DoesNotMatch("=on|[1-5]/5", scene.Show("DPIndicatorsHandler"));
        }

        [Fact]
        public void TheDPLightsPanelLightsItsLampsAndBlinksByTime()
        {
            Scene scene = new Scene();
            HDES_DP_Lights lights = scene.Descriptor<HDES_DP_Lights>("DPLightsHandler");
            // FullBeamLights lights the BeamLights image, and the left blinker blinks on its own.
            scene.Run("bus IgnitionKey 0", "wait 2", "bus FullBeamLights true", "bus LeftBlinkerLights true");
            // Time.time is a float, so a frame on the edge of a 0.3 s step may fall either way.
            string[] trace = Frames.Trace(90, lights.BeamLights, lights.CrossLights, lights.LeftBlinker, lights.RightBlinker);
            Assert.All(Frames.Periods(trace), period => Assert.InRange(period, 17, 19));
            // The beam image is lit in every one of the 90 frames, and the trace never holds
            // anything other than the left blinker's two states.
            Assert.Equal(90, Frames.Count(trace, "1010") + Frames.Count(trace, "1000"));

            // The bus BeamLights key lights the CrossLights image. With the warning lights on,
            // both blinkers blink together, so only "1111" and "1100" may appear.
            scene.Run("bus BeamLights true", "bus WarningLights true");
            trace = Frames.Trace(90, lights.CrossLights, lights.Warning, lights.LeftBlinker, lights.RightBlinker);
            Assert.All(Frames.Periods(trace), period => Assert.InRange(period, 17, 19));
            Assert.Equal(90, Frames.Count(trace, "1111") + Frames.Count(trace, "1100"));
        }

        [Fact]
        public void TheBDZPPanelLightsTheWorkLights()
        {
            Scene scene = new Scene();
            // Each work-light key lights only its own icon: front first, then back as well.
            scene.Run("bus IgnitionKey 0", "wait 2", "bus FrontWorkLights true");
            Assert.Equal("BDZPLightsHandler: FrontLights=on BackLights=off", scene.Show("BDZPLightsHandler"));
            scene.Run("bus BackWorkLights true");
            Assert.Equal("BDZPLightsHandler: FrontLights=on BackLights=on", scene.Show("BDZPLightsHandler"));
        }
    }
}
