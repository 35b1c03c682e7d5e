/*
 * Shows light indicators. Five bus keys are mapped to icons and their changes go through
 * ApplyOnPanel. The blinkers are neither mapped nor subscribed: DisplayIndicators reads them from
 * the bus, and Update calls CheckBlinkers every frame. The descriptor is fetched before the base
 * initializes.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class DPLightsHandler : MSPLightsHandler
    {
        private HDES_DP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_DP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
            // The FullBeamLights key drives the BeamLights image and the BeamLights key drives the
            // CrossLights image. Keep this pairing the same here and in DisplayIndicators.
            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.BeamLights, _descLights.CrossLights);
            AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }

        /// <summary>
        /// Reads each bus value with state as GetValue's second argument, including both blinkers.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, this.GetValue<bool>(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.CrossLights, this.GetValue<bool>(DataBusKey.BeamLights, state));
            SetActive(_descLights.FrontFogLights, this.GetValue<bool>(DataBusKey.FrontFogLights, state));
            SetActive(_descLights.RearFogLights, this.GetValue<bool>(DataBusKey.RearFogLights, state));
            SetActive(_descLights.LeftBlinker, this.GetValue<bool>(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, this.GetValue<bool>(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.Warning, this.GetValue<bool>(DataBusKey.WarningLights, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.CrossLights, state);
            SetActive(_descLights.FrontFogLights, state);
            SetActive(_descLights.RearFogLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.Warning, state);
        }

        /// <summary>
        /// Unity calls Update every frame; CheckBlinkers is inherited.
        /// </summary>
        void Update()
        {
            CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
        }
    }
}
