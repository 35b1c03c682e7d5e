using System.Collections.Generic;
using TellaDor.Services.Telemetry;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the telemetry panels: the bus panels' key rule and lamp test, fed by telemetry in
    /// Update; nothing is taken from the bus.
    /// </summary>
    public class GenericPanelHandlerPI : GenericPanelHandler
    {
        private Dictionary<TelemetryId, List<Image>> _telemetrySprites = new Dictionary<TelemetryId, List<Image>>();

        protected override void SubscribeToBus()
        {
            // Update reads the engine and the key from telemetry instead.
        }

        protected virtual void Update()
        {
            float value;
            if (_telemetryService.TryGetValue(TelemetryId.EngineRunning, out value))
            {
                IsEngineRunning = value == 1f;
            }
            if (_telemetryService.TryGetValue(TelemetryId.IgnitionKey, out value))
            {
                SetKeyState((int) value);
            }
        }

        protected void AddSprite(TelemetryId id, Image image)
        {
            AddSprite(_telemetrySprites, id, image);
        }

        protected void ApplyOnPanel(TelemetryId id)
        {
            SetActive(_telemetrySprites[id], IsOn(id, false));
        }

        protected override void DisplayIndicators(bool state)
        {
            ShowSprites(_telemetrySprites, id => IsOn(id, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            ShowSprites(_telemetrySprites, id => state);
        }

        /// <summary>
        /// Only a value of exactly 1 is on; the given state stands in for an id never reported.
        /// </summary>
        private bool IsOn(TelemetryId id, bool state)
        {
            float value;
            return _telemetryService.TryGetValue(id, out value) ? value == 1f : state;
        }
    }
}
