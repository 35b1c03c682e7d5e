/*
 * Checks the needle gauges by the "Needle=" angle at the end of each summary, read after waiting
 * long enough for the needle to settle. The tests cover reading from the right source, a reverse
 * speed, a speed past the dial's end, a needle turned by hand across the seam, and a speedometer
 * whose descriptor asks for a target.
 */
using Example;
using TellaDor;
using TellaDor.HUD;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Dials of 0 to 200 km/h and 0 to 8000 rpm, turning from 0 to -270 degrees.
    /// </summary>
    public class GaugeTests
    {
        /// <summary>
        /// All four gauge panels; the theory checks that every one other than the driven gauge
        /// stays at 0.0.
        /// </summary>
        private static readonly string[] Gauges = { "HCOM_SpeedometerHandler", "HCOM_PI_SpeedometerHandler", "HCOM_TachometerHandler", "HCOM_PI_TachometerHandler" };

        /// <summary>
        /// The angle is the value's share of the maximum times -270. So 100 of 200 km/h and 4000 of
        /// 8000 rpm give -135.0, while 50 km/h and 2000 rpm give -67.5.
        /// </summary>
        [Theory]
        [InlineData("HCOM_SpeedometerHandler", "bus Velocity 100", "-135.0")]
        [InlineData("HCOM_PI_SpeedometerHandler", "tel Velocity 50", "-67.5")]
        [InlineData("HCOM_TachometerHandler", "bus EngineRpm 4000", "-135.0")]
        [InlineData("HCOM_PI_TachometerHandler", "tel EngineRpm 2000", "-67.5")]
        public void EachGaugeTurnsItsNeedleFromItsOwnSourceOnly(string gauge, string command, string angle)
        {
            Scene scene = new Scene();
            scene.Run(command, "wait 2");
            foreach (string other in Gauges)
            {
                Assert.EndsWith("Needle=" + (other == gauge ? angle : "0.0"), scene.Show(other));
            }
        }

        [Fact]
        public void AReverseSpeedShowsAsForwardAndASpeedPastTheDialStopsAtItsEnd()
        {
            Scene scene = new Scene();
            // A speed of -30 reads as 30, so the angle is 30 / 200 × -270 = -40.5.
            scene.Run("bus Velocity -30", "wait 2");
            Assert.EndsWith("Needle=-40.5", scene.Show("HCOM_SpeedometerHandler"));
            // 300 km/h is past the 200 km/h maximum, so the needle stops at -270.0.
            scene.Run("bus Velocity 300", "wait 2");
            Assert.EndsWith("Needle=-270.0", scene.Show("HCOM_SpeedometerHandler"));
        }

        [Fact]
        public void ANeedleCrossingTheSeamTakesTheShortWay()
        {
            Scene scene = new Scene();
            // A handler built outside the screen, so this needle is the only one it turns, reading
            // the bus velocity.
            NeedleHandler handler = new NeedleHandler(5f, scene.Screen.DataBus, scene.Screen.CoroutineService);
            AbstractHComponentDescriptor.Needle needle = new AbstractHComponentDescriptor.Needle { Pivot = new GameObject("Needle").transform, MaxValue = 200f, MaxValueRotation = -270f };
            handler.RegisterNeedle(needle, () => handler.NeedleValueFor(DataBusKey.Velocity));
            scene.Run("bus Velocity 130", "wait 3", "bus Velocity 140");
            // From -175.5 to -189, which is 171 once wrapped.
            for (int frame = 0; frame < 60; frame++)
            {
                StandInEngine.Tick(Scene.Frame);
                // Every frame must stay within 171 to 180 degrees. If the needle went the long way
                // round through 0, it would leave that range.
                Assert.InRange(Mathf.Abs(needle.Pivot.localEulerAngles.z), 171f, 180f);
            }
        }

        [Fact]
        public void ASpeedometerWithATargetEndsAt140()
        {
            // Scene(false) leaves the screen unstarted so the descriptor can be changed before
            // Start. With the target, 70 km/h gives -135.0, which is half of the 270 degrees, so
            // the dial ends at 140.
            Scene scene = new Scene(false);
            scene.Descriptor<HDES_Speedometer>("HCOM_SpeedometerHandler")._hasTarget = true;
            scene.Start();
            scene.Run("bus Velocity 70", "wait 2");
            Assert.EndsWith("Needle=-135.0", scene.Show("HCOM_SpeedometerHandler"));
        }
    }
}
