/*
 * Opens a context-sensitive help page with the shell's default handler for web addresses.
 * ShowContextualHelp fills the URL template with the release number from Utility, the current
 * thread's UI language and the caller's help ID, normally one of the public constants below.
 */
using System.Diagnostics;
using System.Threading;

namespace ShareMonitor
{
    public class ContextHelp
    {
        private const string UrlTemplate = "https://help.autodesk.com/view/RVT/{0}/{1}/?contextId={2}";

        public const string ID_WSM_OVERVIEW = "HID_WSM_OVERVIEW";
        public const string ID_WSM_SYSTEM_PERF = "HID_WSM_SYSTEM_PERF";
        public const string ID_WSM_NOTIFICATIONS = "HID_WSM_NOTIFICATIONS";
        public const string ID_WSM_EDITING_REQUESTS = "HID_WSM_EDITING_REQUESTS";
        public const string ID_WSM_OPTIONS_CFA = "HID_WSM_OPTIONS_CFA";
        public const string ID_WSM_OPTIONS_GENERAL = "HID_WSM_OPTIONS_GENERAL";

        /// <summary>
        /// Show Contextual Help
        /// </summary>
        /// <param name="helpId">Help string to describe in which context help was invoked</param>
        public static void ShowContextualHelp(string helpId)
        {
            // The locale slot takes the three-letter Windows language name of the UI culture, not
            // the formatting culture, so the page language follows the thread's UI culture.
            string localeIdString = Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName;
            string url = string.Format(UrlTemplate, Utility.MajorReleaseVersion, localeIdString, helpId);
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            };
            Process.Start(info);
        }
    }
}
