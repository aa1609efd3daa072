/*
 * Starts an external monitor executable and passes it a culture name that matches the host
 * application's language. Execute first settles the folder that holds the executable. That folder
 * is the add-in's own folder, replaced by an install location from the local machine registry when
 * that value can be read. GetCultureString maps the host language enum to a culture tag, and
 * IsCommandAvailable keeps the command enabled in every context.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using System.Reflection;

namespace WorksharingCommand
{
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class WorksharingCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            string wsExeName = "WorksharingMonitor.exe";
            // Default folder, kept when the registry lookup below throws or finds no
            // InstallLocation value.
            string wsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                // If the key is missing, OpenSubKey returns null and GetValue throws; the catch
                // below keeps the add-in's own folder.
                using (RegistryKey rKey = Registry.LocalMachine
                                          .OpenSubKey(@"SOFTWARE\Autodesk\Revit\Worksharing Monitor for Autodesk Revit 2027"))
                {
                    // A missing InstallLocation value keeps the add-in's own folder too.
                    wsPath = (string)rKey.GetValue("InstallLocation", wsPath);
                }
            }
            catch (Exception)
            {
            }

            // For example, an install location of C:\Tools yields C:\Tools\WorksharingMonitor.exe,
            // because Path.Combine adds the separator only when the folder lacks one.
            wsExeName = Path.Combine(wsPath, wsExeName);

            // The culture tag becomes the process's only command-line argument, so the monitor
            // receives the host's current language.
            string culture = GetCultureString(revit.Application.Application.Language);

            try
            {
                // The file's existence is not checked first. A missing file or a failed start
                // lands in the catch, which returns Failed and leaves message unset.
                Process.Start(wsExeName, culture);
            }
            catch 
            {
                return Result.Failed;
            }
            
            return Result.Succeeded;
        }

        /// <summary>
        /// Any language not listed in the switch falls through to the default and keeps en-US. For
        /// example, German gives de-DE.
        /// </summary>
        public string GetCultureString(LanguageType revitLanguageType)
        {
            var result = "en-US";
            switch (revitLanguageType)
            {
                case LanguageType.English_USA:
                    result = "en-US";
                    break;
                case LanguageType.German:
                    result = "de-DE";
                    break;
                case LanguageType.Spanish:
                    result = "es-ES";
                    break;
                case LanguageType.French:
                    result = "fr-FR";
                    break;
                case LanguageType.Italian:
                    result = "it-IT";
                    break;
                case LanguageType.Dutch:
                    result = "nl-NL";
                    break;
                case LanguageType.Chinese_Simplified:
                    result = "zh-CN";
                    break;
                case LanguageType.Chinese_Traditional:
                    result = "zh-TW";
                    break;
                case LanguageType.Japanese:
                    result = "ja-JP";
                    break;
                case LanguageType.Korean:
                    result = "ko-KR";
                    break;
                case LanguageType.Russian:
                    result = "ru-RU";
                    break;
                case LanguageType.Czech:
                    result = "cs-CZ";
                    break;
                case LanguageType.Polish:
                    result = "pl-PL";
                    break;
                case LanguageType.Hungarian:
                    result = "hu-HU";
                    break;
                case LanguageType.Brazilian_Portuguese:
                    result = "pt-BR";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Always returns true, so the button stays enabled whatever document or selection is
        /// active.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
