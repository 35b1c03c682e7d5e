// The host's part, which Unity and the simulator would do: builds the scene that Unity would load,
// plays the vehicle, runs the example's commands and prints the screen. The tests reuse it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace Example
{
    /// <summary>
    /// Stands in for a loaded scene. Each panel is a new GameObject named after its handler type,
    /// with a descriptor filled by reflection and a handler added to the screen's Components.
    /// Panels are added in constructor order, which is also the order show prints.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Frame step of 1/60 s; wait converts seconds to frames with it, so wait 0.5 ticks 30
        /// frames.
        /// </summary>
        public const float Frame = 1f / 60f;

        public readonly GameObject ScreenObject = new GameObject("HScreen");
        public readonly HScreen Screen;
        public readonly Vehicle Vehicle = new Vehicle();
        /// <summary>
        /// Joined to the vehicle in the constructor; the brake status and brake mode commands set
        /// its state and mode on it directly, not through the bus.
        /// </summary>
        public readonly BrakeAssistantDevice BrakeAssistant = new BrakeAssistantDevice();

        /// <summary>
        /// Builds the screen and its panels, and starts it unless start is false.
        /// </summary>
        public Scene(bool start = true)
        {
            Screen = ScreenObject.AddComponent<HScreen>();
            MotorVehicle motorVehicle = new MotorVehicle();
            // The speed settings' ValueMax is 200 and the rpm settings' is 8000, set on the
            // helper's vehicle before any panel is started.
            motorVehicle.SerializedSettings.SpeedSettings.ValueMax = 200f;
            motorVehicle.SerializedSettings.RpmSettings.ValueMax = 8000f;
            Screen.UserVehicleHelper.MotorVehicle = motorVehicle;
            Vehicle.Dynamics.InteriorComponents.Add(BrakeAssistant);

            // Every handler type differs, so each panel's name is unique; the same descriptor
            // types serve these bus handlers and again the PI handlers further down.
            AddPanel<HDES_Speedometer, HCOM_SpeedometerHandler>();
            AddPanel<HDES_Tachometer, HCOM_TachometerHandler>();
            AddPanel<HDES_TP_Lights, HCOM_LightsHandler>();
            AddPanel<HDES_BrakeAssistant, HCOM_BrakeAssistantHandler>();
            AddPanel<HDES_Breakdown, HCOM_BreakdownHandler>();
            AddPanel<HDES_DP_Failures, DPFailuresHandler>();
            AddPanel<HDES_DP_Indicators, DPIndicatorsHandler>();
            AddPanel<HDES_DP_Lights, DPLightsHandler>();
            AddPanel<HDES_BDZP_Lights, BDZPLightsHandler>();
            AddPanel<HDES_Speedometer, HCOM_PI_SpeedometerHandler>();
            AddPanel<HDES_Tachometer, HCOM_PI_TachometerHandler>();
            AddPanel<HDES_TP_Lights, HCOM_PI_LightsHandler>();
            AddPanel<HDES_BrakeAssistant, HCOM_PI_BrakeAssistantHandler>();

            // Passing false lets a caller change the vehicle or the bus before Start runs the
            // first frame.
            if (start) Start();
        }

        /// <summary>
        /// Sets the main vehicle and runs the first frame, in which the screen sets the panels going.
        /// </summary>
        public void Start()
        {
            Screen.VehicleService.SetMainVehicle(Vehicle);
            StandInEngine.Tick(Frame);
        }

        public T Descriptor<T>(string panel) where T : AbstractHComponentDescriptor
        {
            // List.Find gives the first component whose GameObject has that name, or null, and
            // then the GetComponent call throws a NullReferenceException; a panel without a T
            // descriptor gives null.
            return Screen.Components.Find(component => component.name == panel).GetComponent<T>();
        }

        /// <summary>
        /// Images named after their fields; one needle a gauge turning from 0 to -270 degrees; bars
        /// of 5 segments over 0 to 100, the retarder's over 0 to 10.
        /// </summary>
        private void AddPanel<TDescriptor, THandler>() where TDescriptor : AbstractHComponentDescriptor, new() where THandler : AbstractHComponent, new()
        {
            // The handler's type name becomes the panel name that Descriptor and Show look panels
            // up by.
            GameObject panel = new GameObject(typeof(THandler).Name);
            TDescriptor descriptor = panel.AddComponent<TDescriptor>();
            // GetFields returns public instance fields, inherited ones included; Needles and
            // _hasTarget are neither Image nor Bar and are left alone.
            foreach (FieldInfo field in typeof(TDescriptor).GetFields())
            {
                if (field.FieldType == typeof(Image))
                {
                    // Breakdown icons other than DefaultImage get a sprite named after the field,
                    // so Show prints that name; every other image has none, and Show names its
                    // colour instead.
                    bool icon = descriptor is HDES_Breakdown && field.Name != "DefaultImage";
                    field.SetValue(descriptor, NewImage(field.Name, icon));
                }
                else if (field.FieldType == typeof(AbstractHComponentDescriptor.Bar))
                {
                    Image[] segments = new Image[5];
                    for (int i = 0; i < segments.Length; i++) segments[i] = NewImage(field.Name + i, false);
                    // Segments are named after the field plus an index, e.g. Retarder0 to
                    // Retarder4.
                    float max = field.Name == "Retarder" ? 10f : 100f;
                    field.SetValue(descriptor, new AbstractHComponentDescriptor.Bar { BarComponents = segments, MinValue = 0f, MaxValue = max });
                }
            }
            if (descriptor is HDES_Speedometer || descriptor is HDES_Tachometer)
            {
                // MaxValue is left at 0 here; DashboardHandler.RegisterNeedles sets it from
                // _valueMax when the gauge handler is initialized.
                AbstractHComponentDescriptor.Needle needle = new AbstractHComponentDescriptor.Needle { Pivot = new GameObject("Needle").transform, MinValue = 0f, MinValueRotation = 0f, MaxValueRotation = -270f };
                descriptor.Needles = new[] { needle };
            }
            HDES_BrakeAssistant brake = descriptor as HDES_BrakeAssistant;
            if (brake != null)
            {
                // The five colours differ in RGB, so ColorName, which ignores alpha, matches an
                // image's colour to at most one of them.
                brake.DefaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);
                brake.GreenColor = new Color(0f, 1f, 0f, 1f);
                brake.YellowColor = new Color(1f, 1f, 0f, 1f);
                brake.OrangeColor = new Color(1f, 0.5f, 0f, 1f);
                brake.RedColor = new Color(1f, 0f, 0f, 1f);
            }
            Screen.Components.Add(panel.AddComponent<THandler>());
        }

        private static Image NewImage(string name, bool withSprite)
        {
            return new Image { name = name, sprite = withSprite ? new Sprite { name = name } : null };
        }

        public void Run(params string[] lines)
        {
            // Lines run in order; the first that throws stops the rest.
            foreach (string line in lines) Run(line);
        }

        /// <summary>
        /// Runs one command; a line it can't read throws a FormatException that says why.
        /// </summary>
        public void Run(string line)
        {
            // A null separator array splits on whitespace and RemoveEmptyEntries drops the gaps,
            // so "  bus  Velocity 50 " gives three words.
            string[] words = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // The first two words joined by one space, matched below against brake status and
            // brake mode.
            string command = string.Join(" ", words, 0, Math.Min(2, words.Length));
            if (words[0] == "show" && words.Length == 1)
            {
                foreach (AbstractHComponent component in Screen.Components) Console.WriteLine(Show(component.name));
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                // Seconds are rounded to whole frames: wait 2 gives 120 ticks, wait 0.01 gives 0.6
                // rounded to 1, and a negative time gives none.
                int frames = (int) Math.Round(Number(words[1]) / Frame);
                for (int i = 0; i < frames; i++) StandInEngine.Tick(Frame);
            }
            else if (words.Length != 3)
            {
                // Apart from show and wait, every command has exactly three words.
                throw new FormatException("not a command: " + line.Trim());
            }
            else if (words[0] == "bus")
            {
                DataBusKey key = Parse<DataBusKey>(words[1]);
                bool flag;
                object value;
                // True or false, in any case, is written as a bool whatever the key. IgnitionKey
                // and Retarder take an int, truncated so 1.9 becomes 1, because the ignition key's
                // subscribers unbox the value as int. Every other number is a float.
                if (bool.TryParse(words[2], out flag)) value = flag;
                else if (key == DataBusKey.IgnitionKey || key == DataBusKey.Retarder) value = (int) Number(words[2]);
                else value = Number(words[2]);
                Screen.DataBus.Write(key, value);
            }
            else if (words[0] == "breakdown")
            {
                // bool.Parse accepts only true or false, in any case, and anything else throws a
                // FormatException; each line writes a new Breakdown.
                Breakdown breakdown = new Breakdown { Id = Parse<Id>(words[1]), IsBrokenDown = bool.Parse(words[2]) };
                Screen.DataBus.Write(DataBusKey.Breakdown, breakdown);
            }
            else if (words[0] == "tel")
            {
                ((TelemetryService) Screen.Telemetry).SetValue(Parse<TelemetryId>(words[1]), Number(words[2]));
            }
            else if (command == "brake status")
            {
                BrakeAssistant.CurrentState = Parse<BrakeAssistantDevice.Status>(words[2]);
            }
            else if (command == "brake mode")
            {
                BrakeAssistant.CurrentMode = Parse<BrakeAssistantDevice.Mode>(words[2]);
            }
            else
            {
                throw new FormatException("not a command: " + line.Trim());
            }
        }

        /// <summary>
        /// One panel on a line: each image on or off (enabled and alpha above 0) with the sprite it
        /// holds or the descriptor's colour it has, each bar's lit segments, each needle's angle.
        /// </summary>
        public string Show(string panel)
        {
            AbstractHComponentDescriptor descriptor = Descriptor<AbstractHComponentDescriptor>(panel);
            List<string> parts = new List<string> { panel + ":" };
            foreach (FieldInfo field in descriptor.GetType().GetFields())
            {
                object value = field.GetValue(descriptor);
                Image image = value as Image;
                AbstractHComponentDescriptor.Bar bar = value as AbstractHComponentDescriptor.Bar;
                if (image != null)
                {
                    // Shows the sprite's name if the image has a sprite, otherwise the name of the
                    // descriptor's Color field with the same RGB. When neither applies the detail
                    // is null, and nothing is printed in parentheses.
                    string detail = image.sprite != null ? image.sprite.name : ColorName(descriptor, image.color);
                    parts.Add(field.Name + "=" + (IsOn(image) ? "on" : "off") + (detail == null ? "" : "(" + detail + ")"));
                }
                else if (bar != null)
                {
                    // Counts the lit segments, e.g. Retarder=3/5.
                    parts.Add(field.Name + "=" + Array.FindAll(bar.BarComponents, IsOn).Length + "/" + bar.BarComponents.Length);
                }
            }
            if (descriptor.Needles != null)
            {
                foreach (AbstractHComponentDescriptor.Needle needle in descriptor.Needles)
                {
                    // The pivot's z angle with one decimal, in invariant culture so the decimal
                    // mark is always a dot.
                    parts.Add("Needle=" + needle.Pivot.localEulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture));
                }
            }
            return string.Join(" ", parts);
        }

        public static bool IsOn(Image image)
        {
            // The handlers' SetActive changes alpha only, so enabled stays as built and alpha
            // decides.
            return image.enabled && image.color.a > 0f;
        }

        private static string ColorName(AbstractHComponentDescriptor descriptor, Color color)
        {
            foreach (FieldInfo field in descriptor.GetType().GetFields())
            {
                if (field.FieldType != typeof(Color)) continue;
                Color named = (Color) field.GetValue(descriptor);
                // Alpha is ignored because lamps switch on and off by alpha; the first Color field
                // with equal RGB wins.
                if (named.r == color.r && named.g == color.g && named.b == color.b) return field.Name;
            }
            return null;
        }

        private static T Parse<T>(string word) where T : struct
        {
            T value;
            // Case-sensitive; IsDefined rejects numbers that name no member, so "99" fails while
            // "Velocity" and "0" both give Velocity.
            if (!Enum.TryParse(word, false, out value) || !Enum.IsDefined(typeof(T), value))
            {
                throw new FormatException(word + " is not a value of " + typeof(T).Name);
            }
            return value;
        }

        private static float Number(string word)
        {
            float value;
            // NumberStyles.Float with invariant culture allows a sign, a decimal point, an
            // exponent and surrounding whitespace. Thousands separators are not allowed, so
            // "1,000" fails.
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException(word + " is not a number");
            }
            return value;
        }
    }
}
