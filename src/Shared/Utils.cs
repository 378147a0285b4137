using System;
using System.IO;

namespace FTM.Shared
{
    public static class Utils
    {
        /// <summary>
        /// The app's own folder under the user's application data.
        /// </summary>
        public static string GetAppUserSettingsRootPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FTM");
        }
    }
}
