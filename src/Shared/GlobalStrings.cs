namespace FTM.Shared
{
    public static class GlobalStrings
    {
        /// <summary>
        /// CEF's cache folder, under the app's user settings folder.
        /// </summary>
        public const string CEFCachePath = "CEFCache";
    }
}
