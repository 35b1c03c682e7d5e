using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the bar-gauge panels.
    /// </summary>
    public class MSPIndicatorsHandler : GenericPanelHandler
    {
        protected override void DisplayIndicators(bool state)
        {
            DisplayIndications(state);
        }

        protected virtual void DisplayIndications(bool state)
        {
            base.DisplayIndicators(state);
        }

        protected void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            DrawBarFakeValues((float) dataBusObject.Value, bar);
        }

        /// <summary>
        /// Skipped while the key is out or during the lamp test; segment i lights when the value
        /// passes min + i * (max - min) / count.
        /// </summary>
        protected void DrawBarFakeValues(float value, AbstractHComponentDescriptor.Bar bar)
        {
            if (_keyState == -1 || _isInitialAnimation) return;
            float step = (bar.MaxValue - bar.MinValue) / bar.BarComponents.Length;
            for (int i = 0; i < bar.BarComponents.Length; i++)
            {
                SetActive(bar.BarComponents[i], value > bar.MinValue + i * step);
            }
        }

        protected void EnableBar(Image[] barComponents, bool state)
        {
            SetActive(barComponents, state);
        }
    }
}
