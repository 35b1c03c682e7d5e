/*
 * Turns breakdowns written to the bus into calls on a BreakdownHandler built over the breakdown
 * descriptor, and keeps that handler's engine and key state in step with the panel's.
 * Initialization creates the handler before base initialization, whose SetInitialValues calls
 * ForceDisplayIndicators(false), which needs it. The handler is built with coroutineService, so
 * the screen's earlier TakeServices call must already have run. Breakdowns arrive on every write,
 * engine and key only on change; Close removes all these subscriptions and stops the handler's
 * routines.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    /// <summary>
    /// Feeds the breakdown icons from each breakdown written to the bus, through BreakdownHandler.
    /// </summary>
    public class HCOM_BreakdownHandler : GenericPanelHandler
    {
        private HDES_Breakdown _descriptor;
        private BreakdownHandler _breakdownHandler;

        /// <summary>
        /// The descriptor is cast, so it must be an HDES_Breakdown, or this throws.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Breakdown) descriptor;
            _breakdownHandler = new BreakdownHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            OnVehicleState(null);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Subscribed on write, so a breakdown sent again with the same state still reaches the
            // handler.
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnVehicleState);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnVehicleState);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnVehicleState);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnVehicleState);
        }

        /// <summary>
        /// The icons take no part in the lamp test; at start and when the key goes back to -1 they
        /// all go dark.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            // Lamp test start (true) is ignored; only false resets the icons.
            if (state) return;
            _breakdownHandler.ShutoffAdditionalBreakdowns();
            _breakdownHandler.UpdateBrakeFailure(false);
            _breakdownHandler.UpdateSteeringBroken(false);
        }

        protected override void Close()
        {
            // base.Close unsubscribes and stops this panel's own routines, then the handler's
            // separate routines are stopped.
            base.Close();
            _breakdownHandler.StopCoroutines();
        }

        /// <summary>
        /// Subscribed after the base, so the panel's engine and key state are already updated.
        /// </summary>
        private void OnVehicleState(DataBusObject dataBusObject)
        {
            _breakdownHandler.IsEngineRunning = IsEngineRunning;
            _breakdownHandler.KeyState = KeyState;
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Values that are not a Breakdown are ignored, and an Id not listed below falls
            // through the switch with no effect.
            Breakdown breakdown = dataBusObject.Value as Breakdown;
            if (breakdown == null) return;
            switch (breakdown.Id)
            {
                case Id.ServiceBrake:
                    _breakdownHandler.UpdateBrakeFailure(breakdown.IsBrokenDown);
                    break;
                case Id.SteeringSystemFailure:
                    _breakdownHandler.UpdateSteeringBroken(breakdown.IsBrokenDown);
                    break;
                case Id.ClutchBroken:
                    _breakdownHandler.UpdateClutchBroken(breakdown.IsBrokenDown);
                    break;
                case Id.Puncture:
                    _breakdownHandler.UpdatePuncture(breakdown.IsBrokenDown);
                    break;
                case Id.SuspensionFailure:
                    _breakdownHandler.UpdateSuspensionFailure(breakdown.IsBrokenDown);
                    break;
                case Id.WheelMisalignment:
                    _breakdownHandler.UpdateWheelMisalignment(breakdown.IsBrokenDown);
                    break;
                case Id.LockedDoors:
                    // Locked doors use SetLockedDoor rather than an Update method, but still pass
                    // the broken-down flag as is.
                    _breakdownHandler.SetLockedDoor(breakdown.IsBrokenDown);
                    break;
            }
        }
    }
}
