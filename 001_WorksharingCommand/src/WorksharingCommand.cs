namespace WorksharingCommand
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Command class that locates the installed Worksharing Monitor and starts it.
    /// </summary>
    public class WorksharingCommand
    {
        /// <summary>
        /// Start the Worksharing Monitor from its installation folder.
        /// </summary>
        public Result Execute(UIApplication uiApp)
        {
            string wsmFilename = "WorksharingMonitor.exe";
            // Fallback folder is the add-in's own location: it is used when the registry key holds
            // no InstallLocation value, and the method returns when the key is missing.
            string wsmFilepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Try to locate the WSM client installed
            String version = Application.IsPreviewRelease() ? "Preview Release" : uiApp.Application.VersionNumber;
            // Key name must match the monitor installer's key exactly, e.g. version "2020" gives
            // "Worksharing Monitor for Autodesk Revit 2020"; preview builds use "Preview Release"
            // instead of a number.
            string subPath = "Worksharing Monitor for Autodesk Revit " + version;
            try
            {
                // OpenSubKey returns null for a missing key, so GetValue throws
                // NullReferenceException; the catch below is what reports a missing install.
                using (RegistryKey clientKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\Revit\" + subPath))
                {
                    // A missing InstallLocation value keeps the add-in's own folder.
                    wsmFilepath = (string)clientKey.GetValue("InstallLocation", wsmFilepath);
                }
            }
            catch (Exception ex)
            {
                // Path in the journal uses '/' separators and is only for reading; it is not used
                // to open the key.
                string msg = ex.ToString() + ", Failed to read registry '" + string.Format("{0}/{1}/{2}/{3}/{4}",
                           Registry.LocalMachine.ToString(),
                           "SOFTWARE",
                           "Autodesk",
                           "Revit",
                           subPath) + "'";
                // Journal is written before returning Failed, so a missing install leaves a trace
                // there but shows nothing to the user.
                uiApp.Application.WriteJournalComment(msg, true);
                return Result.Failed;
            }

            wsmFilepath = Path.Combine(wsmFilepath, wsmFilename);
            // The culture code is passed as the whole command line, e.g. Japanese gives the
            // argument "ja-JP".
            string argString = GetCultureString(uiApp.Application.Language);
            
            try
            {
                // Any start failure, such as a missing executable, is swallowed and reported only
                // as Failed, with no journal entry.
                Process.Start(wsmFilepath, argString);
            }
            catch
            {
                // process could not be started
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// get a culture string like 'en-US' for the
        /// given Revit language
        /// </summary>
        /// <param name="revitLanguageType">The Language Type that Revit is currently using</param>
        /// <returns>The corresponding culture string</returns>
        public string GetCultureString(LanguageType revitLanguageType)
        {
            // Any language without a case below, including ones added to LanguageType later, falls
            // back to English.
            string cultureString = "en-US"; //default
            switch (revitLanguageType)
            {
                case LanguageType.Brazilian_Portuguese:
                    cultureString = "pt-BR";
                    break;
                case LanguageType.Chinese_Simplified:
                    cultureString = "zh-CN";
                    break;
                case LanguageType.Chinese_Traditional:
                    cultureString = "zh-TW";
                    break;
                case LanguageType.Czech:
                    cultureString = "cs-CZ";
                    break;
                case LanguageType.Dutch:
                    cultureString = "nl-NL";
                    break;
                case LanguageType.English_USA:
                    cultureString = "en-US";
                    break;
                case LanguageType.French:
                    cultureString = "fr-FR";
                    break;
                case LanguageType.German:
                    cultureString = "de-DE";
                    break;
                case LanguageType.Hungarian:
                    cultureString = "hu-HU";
                    break;
                case LanguageType.Italian:
                    cultureString = "it-IT";
                    break;
                case LanguageType.Japanese:
                    cultureString = "ja-JP";
                    break;
                case LanguageType.Korean:
                    cultureString = "ko-KR";
                    break;
                case LanguageType.Polish:
                    cultureString = "pl-PL";
                    break;
                case LanguageType.Russian:
                    cultureString = "ru-RU";
                    break;
                case LanguageType.Spanish:
                    cultureString = "es-ES";
                    break;
            }
            return cultureString;
        }
    }
}
