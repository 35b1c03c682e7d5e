// The example's start: builds the scene, runs the commands read from standard input, then destroys
// the screen.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Scene scene = new Scene();
            string line;
            for (int number = 1; (line = Console.ReadLine()) != null; number++)
            {
                try
                {
                    scene.Run(line);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("line {0}: {1}", number, exception.Message);
                }
            }
            UnityEngine.Object.Destroy(scene.ScreenObject);
        }
    }
}
