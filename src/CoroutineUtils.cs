namespace TellaDor.Services
{
    /// <summary>
    /// What a routine of the coroutine service yields.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return seconds;
        }

        public static float WaitForTheNextFrame()
        {
            return 0f;
        }
    }
}
