using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    internal static class Frames
    {
        /// <summary>
        /// Runs the frames and gives, for each, the images' states: "10" when the first is on and
        /// the second off.
        /// </summary>
        public static string[] Trace(int frames, params Image[] images)
        {
            string[] trace = new string[frames];
            for (int frame = 0; frame < frames; frame++)
            {
                StandInEngine.Tick(Scene.Frame);
                trace[frame] = string.Concat(Array.ConvertAll(images, image => Scene.IsOn(image) ? "1" : "0"));
            }
            return trace;
        }

        public static int Count(string[] trace, string state)
        {
            return Array.FindAll(trace, frame => frame == state).Length;
        }

        /// <summary>
        /// The frames between one change of state and the next.
        /// </summary>
        public static List<int> Periods(string[] trace)
        {
            List<int> periods = new List<int>();
            for (int frame = 1, last = -1; frame < trace.Length; frame++)
            {
                if (trace[frame] == trace[frame - 1]) continue;
                if (last >= 0) periods.Add(frame - last);
                last = frame;
            }
            return periods;
        }
    }
}
