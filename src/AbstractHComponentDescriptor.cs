using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        public class Needle
        {
            public Transform Pivot;
            public float Velocity;
            public float MinValue;
            public float MaxValue;
            public float MinValueRotation;
            public float MaxValueRotation;
        }

        public class Bar
        {
            public Image[] BarComponents;
            public float MinValue;
            public float MaxValue;
        }

        public Needle[] Needles;

        /// <summary>
        /// Set for a gauge with a driver target, which caps the speedometer at 140.
        /// </summary>
        public bool _hasTarget;
    }
}
