/*
 * Draws bar gauges. The fuel and retarder bars come from bus values. The water, converter-oil,
 * hydraulic-oil and retarder-oil temperature bars use fixed values: 75, or 150 for water while an
 * Overheating breakdown is active. DisplayIndications redraws every bar, and
 * ForceDisplayIndicators lights or clears every segment and the retarder icon. InitializeComponent
 * fetches the descriptor before the base runs and blanks all bars afterwards.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class DPIndicatorsHandler : MSPIndicatorsHandler
    {
        public  HDES_DP_Indicators _descIndicators;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_DP_Indicators>();
            base.InitializeComponent(screen, descriptor);
            ForceDisplayIndicators(false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        protected override void DisplayIndications(bool state)
        {
            // The fuel value is read with 0f as GetValue's second argument.
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, this.GetValue<float>(DataBusKey.FillRate,0f)));
            // Uses the stored fake temperature, so an overheating reported earlier persists
            // through redraws.
            DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            DrawConverterOilTemperatureBarFakeValues(75f);
            DrawHydraulicOilTemperatureBarFakeValues(75f);
            DrawRetarderBar(new DataBusObject(DataBusKey.Retarder, this.GetValue<int>(DataBusKey.Retarder,0)));
            DrawRetarderTemperatureBarFakeValues(75f);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            EnableBar(_descIndicators.FuelBar.BarComponents, state);
            EnableBar(_descIndicators.WaterTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.ConverterOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.HydraulicOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.Retarder.BarComponents, state);
            EnableBar(_descIndicators.RetarderOilTemperature.BarComponents, state);
            SetActive(_descIndicators.RetarderIcon, state);
        }

        #region Bars

        /// <summary>
        /// 75 normally, 150 while an Overheating breakdown is active.
        /// </summary>
        private float fakeWaterTemperature = 75f;

        private void DrawFuelBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.FuelBar);
        }

        private void DrawWaterTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.HydraulicOilTemperatureBar);
        }
        private void DrawRetarderBar(DataBusObject dataBusObject)
        {
            // _keyState and _isInitialAnimation are inherited. The bar is redrawn only once a key
            // value other than -1 is known and no lamp test is running, so live values do not
            // overwrite the test pattern.
            if (_keyState != -1 && !_isInitialAnimation)
            {
                int value = (int)dataBusObject.Value;
                float minValue = _descIndicators.Retarder.MinValue;
                float maxValue = _descIndicators.Retarder.MaxValue;

                for (int i = 0; i < (_descIndicators.Retarder.BarComponents.Length); i++)
                {
                    // step = (max - min) / count, and segment i is lit when value - 1 >= step * i
                    // + min. With min 0, max 5 and 5 segments, step is 1: value 3 lights segments
                    // 0 to 2, and value 0 lights none. The icon is lit when value >= step + min,
                    // which is value >= 1 here.
                    SetActive(_descIndicators.Retarder.BarComponents[i], value - 1 >= ((maxValue - minValue) / _descIndicators.Retarder.BarComponents.Length) * i + minValue);
                    SetActive(_descIndicators.RetarderIcon, value >= ((maxValue - minValue) / _descIndicators.Retarder.BarComponents.Length) + minValue);
                }
            }
        }

        private void DrawRetarderTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.RetarderOilTemperature);
        }

        private void DrawWaterTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawRetarderTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.RetarderOilTemperature);
        }

        /// <summary>
        /// Any Breakdown write redraws the water bar, but only the Overheating id changes its
        /// value; other value types are ignored.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                bool status = ((Breakdown)dataBusObject.Value).IsBrokenDown;

                if (((Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.Overheating)
                {
                    if (status) fakeWaterTemperature = 150f;
                    if (!status) fakeWaterTemperature = 75f;
                }
                DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            }
        }
        #endregion Bars
    }
}
