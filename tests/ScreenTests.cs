/*
 * Tests the screen as a whole and the two services under it. The screen must darken each panel at
 * start and stop every panel once its object is destroyed. The DataBusService separates change
 * subscribers from write subscribers. The CoroutineService runs routines until their first wait,
 * resumes them by time and frame, and stops routines by owner.
 */
using System.Collections.Generic;
using Example;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Xunit;

// The stand-in engine's frame loop and Time are global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ScreenTests
    {
        [Fact]
        public void TheScreenSetsEveryPanelGoingAndDestroyingItClosesThem()
        {
            Scene scene = new Scene();
            // Images start lit and white: each panel darkens its own when it is set going, the
            // brake lamp takes the device's mode, and each gauge its maximum from the vehicle.
            foreach (AbstractHComponent panel in scene.Screen.Components)
            {
                // The brake assistant's image keeps its colour, named DefaultColor in the summary,
                // instead of going dark.
                if (panel is HCOM_BrakeAssistantHandler) Assert.EndsWith("(DefaultColor)", scene.Show(panel.name));
                else Assert.DoesNotContain("=on", scene.Show(panel.name));
            }
            // The telemetry tachometer's maximum comes from the vehicle, not from the descriptor.
            Assert.Equal(8000f, scene.Descriptor<HDES_Tachometer>("HCOM_PI_TachometerHandler").Needles[0].MaxValue);

            scene.Run("bus IgnitionKey 0", "wait 2.1");
            // The summaries are taken after the destroy, so the writes that follow must change
            // nothing. Panels that still listened would light the beam or work lights or turn dark
            // on key -1.
            Object.Destroy(scene.ScreenObject);
            List<string> before = scene.Screen.Components.ConvertAll(panel => scene.Show(panel.name));
            scene.Run("bus BeamLights true", "bus FrontWorkLights true", "bus IgnitionKey -1", "wait 0.5");
            Assert.Equal(before, scene.Screen.Components.ConvertAll(panel => scene.Show(panel.name)));
        }

        [Fact]
        public void TheDataBusCallsOnChangeOnlyOnAChangeAndOnWriteOnEveryWrite()
        {
            DataBusService bus = new DataBusService();
            List<object> changes = new List<object>();
            List<object> writes = new List<object>();
            System.Action<DataBusObject> onChange = value => changes.Add(value.Value);
            System.Action<DataBusObject> onWrite = value => writes.Add(value.Value);
            bus.SubscribeOnChangeValue(DataBusKey.FillRate, onChange);
            bus.SubscribeOnWriteValue(DataBusKey.FillRate, onWrite);

            // The second write of 10 is the same value, so it reaches only the write subscriber.
            // The Velocity write reaches neither, because both listen to FillRate only.
            bus.Write(DataBusKey.FillRate, 10f);
            bus.Write(DataBusKey.FillRate, 10f);
            bus.Write(DataBusKey.FillRate, 20f);
            bus.Write(DataBusKey.Velocity, 30f);
            Assert.Equal(new object[] { 10f, 20f }, changes);
            Assert.Equal(new object[] { 10f, 10f, 20f }, writes);
            DataBusObject stored;
            // TryRead gives the last value written, 20.
            Assert.True(bus.TryRead(DataBusKey.FillRate, out stored));
            Assert.Equal(20f, stored.Value);

            bus.UnsubscribeOnChangeValue(DataBusKey.FillRate, onChange);
            bus.UnsubscribeOnWriteValue(DataBusKey.FillRate, onWrite);
            // After both unsubscribe, the write of 40 reaches neither list.
            bus.Write(DataBusKey.FillRate, 40f);
            Assert.Equal(2, changes.Count);
            Assert.Equal(3, writes.Count);
        }

        [Fact]
        public void AHandlerMayUnsubscribeWhileItIsCalled()
        {
            DataBusService bus = new DataBusService();
            int calls = 0;
            System.Action<DataBusObject> once = null;
            once = value =>
            {
                calls++;
                bus.UnsubscribeOnWriteValue(DataBusKey.Retarder, once);
            };
            bus.SubscribeOnWriteValue(DataBusKey.Retarder, once);
            bus.SubscribeOnWriteValue(DataBusKey.Retarder, value => calls += 10);
            bus.Write(DataBusKey.Retarder, 1);
            bus.Write(DataBusKey.Retarder, 2);
            // The first write counts 1 + 10 and the second only 10, giving 21. Removing a handler
            // while it runs skips neither the next handler nor later writes.
            Assert.Equal(21, calls);
        }

        [Fact]
        public void TheCoroutineServiceRunsAtOnceResumesAfterTheWaitAndStopsOneOwner()
        {
            CoroutineService service = new GameObject("Coroutines").AddComponent<CoroutineService>();
            object owner = new object();
            object other = new object();
            List<string> steps = new List<string>();
            // StartCoroutine runs each routine up to its first yield before returning, in the
            // order started.
            service.StartCoroutine(owner, Routine("owner", steps));
            service.StartCoroutine(other, Routine("other", steps));
            Assert.Equal(new[] { "owner 0", "other 0" }, steps);

            // Twenty-nine ticks are not yet 0.5 s, so neither routine has resumed; the thirtieth
            // resumes both in start order.
            for (int i = 0; i < 29; i++) StandInEngine.Tick(Scene.Frame);
            Assert.Equal(2, steps.Count);
            StandInEngine.Tick(Scene.Frame);
            Assert.Equal(new[] { "owner 0", "other 0", "owner 1", "other 1" }, steps);

            // Only the owner's routine stops; the other one takes its next step on the following
            // frame.
            service.StopAllCoroutines(owner);
            StandInEngine.Tick(Scene.Frame);
            Assert.Equal("other 2", steps[steps.Count - 1]);
            Assert.DoesNotContain("owner 2", steps);
        }

        /// <summary>
        /// Waits 0.5 s, then a frame at a time.
        /// </summary>
        private static IEnumerator<float> Routine(string name, List<string> steps)
        {
            // The first step is recorded before any wait, so it shows whether StartCoroutine runs
            // the routine at once.
            steps.Add(name + " 0");
            yield return CoroutineUtils.WaitForSeconds(0.5f);
            // The loop never ends on its own, so the routine only stops when its owner's
            // coroutines are stopped.
            for (int step = 1; ; step++)
            {
                steps.Add(name + " " + step);
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
        }
    }
}
