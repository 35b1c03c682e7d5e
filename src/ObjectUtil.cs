namespace TellaDor
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Serves both ObjectUtil.IsNotNull(x) and x.IsNotNull().
        /// </summary>
        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }
    }
}
