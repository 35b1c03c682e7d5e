/*
 * Adds front and back work-light icons to the inherited lights panel. InitDict maps each
 * work-light bus key to its image, and SubscribeToBus sends changes of those keys to ApplyOnPanel.
 * DisplayIndicators shows each icon from its bus value, while ForceDisplayIndicators sets both
 * icons to the same state. InitializeComponent fetches the descriptor before the base runs, so
 * these overrides can read it.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class BDZPLightsHandler : MSPLightsHandler
    {
        private HDES_BDZP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_BDZP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.FrontWorkLights, _descLights.FrontLights);
            AddSprite(DataBusKey.BackWorkLights, _descLights.BackLights);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, this.GetValue<bool>(DataBusKey.FrontWorkLights, state));
            SetActive(_descLights.BackLights, this.GetValue<bool>(DataBusKey.BackWorkLights, state));
        }

        /// <summary>
        /// Ignores the bus values and sets both icons to the given state.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, state);
            SetActive(_descLights.BackLights, state);
        }
    }
}
