// Plays the CAD host program's part for the add-ins, which it loads through the host API stand-in
// (stubs/HostApi): it loads an add-in assembly by path, starts its application class, and then
// carries out the steps given on its command line, as a user of the host would.
//
//   HostExample.exe <add-in.dll> <language> [step ...]
//
//   run                           runs the host command the add-in bound (raises Executed)
//   command <class>               runs an external command class of the add-in
//   open <central> <local>        opens a workshared document; a local path equal to the central
//                                 path opens the central file itself
//   save | saveas <path> | close  saves, saves as or closes the document opened last
//   wait <seconds>                runs the message loop, as the host does between user actions
//   shutdown                      ends the add-in (OnShutdown)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace HostExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Assembly addIn = Assembly.LoadFrom(args[0]);
            Application application = new Application
            {
                VersionNumber = "2027",
                Language = (LanguageType)Enum.Parse(typeof(LanguageType), args[1], true)
            };
            UIApplication uiApplication = new UIApplication(application);
            ControlledApplication controlled = new ControlledApplication();
            UIControlledApplication uiControlled = new UIControlledApplication(controlled);

            Type appType = addIn.GetTypes().Single(type => typeof(IExternalApplication).IsAssignableFrom(type));
            IExternalApplication app = (IExternalApplication)Activator.CreateInstance(appType);
            Report("OnStartup", () => app.OnStartup(uiControlled));

            List<Document> documents = new List<Document>();
            for (int i = 2; i < args.Length; i++)
            {
                string step = args[i];
                switch (step)
                {
                    case "run":
                        foreach (AddInCommandBinding binding in uiControlled.CommandBindings)
                        {
                            Console.WriteLine("run " + binding.CommandId.Name + ": " + (binding.RaiseExecuted(uiApplication) ? "executed" : "not executable"));
                        }
                        break;
                    case "command":
                        object command = Activator.CreateInstance(addIn.GetType(args[++i], true));
                        if (command is IExternalCommandAvailability availability)
                        {
                            Console.WriteLine("IsCommandAvailable: " + availability.IsCommandAvailable(uiApplication, new CategorySet()));
                        }
                        string message = string.Empty;
                        Report("Execute", () => ((IExternalCommand)command).Execute(
                            new ExternalCommandData { Application = uiApplication }, ref message, new ElementSet()));
                        break;
                    case "open":
                        Document document = new Document
                        {
                            IsWorkshared = true,
                            WorksharingCentralModelPath = new ModelPath(args[++i]),
                            PathName = args[++i],
                            ActiveView = new Autodesk.Revit.DB.View { UniqueId = Guid.NewGuid().ToString() }
                        };
                        documents.Add(document);
                        controlled.RaiseDocumentOpened(document);
                        break;
                    case "save":
                        controlled.RaiseDocumentSaved(documents.Last());
                        break;
                    case "saveas":
                        documents.Last().PathName = args[++i];
                        controlled.RaiseDocumentSavedAs(documents.Last());
                        break;
                    case "close":
                        controlled.RaiseDocumentClosing(documents.Last());
                        documents.RemoveAt(documents.Count - 1);
                        break;
                    case "wait":
                        DateTime end = DateTime.Now.AddSeconds(double.Parse(args[++i]));
                        while (DateTime.Now < end)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(50);
                        }
                        break;
                    case "shutdown":
                        Report("OnShutdown", () => app.OnShutdown(uiControlled));
                        break;
                    default:
                        Console.Error.WriteLine("unknown step: " + step);
                        return 2;
                }
                Console.WriteLine("done: " + step);
            }
            return 0;
        }

        private static void Report(string step, Func<Result> call)
        {
            try
            {
                Console.WriteLine(step + ": " + call());
            }
            catch (Exception exception)
            {
                Console.WriteLine(step + " threw " + exception.GetType().Name + ": " + exception.Message);
            }
        }
    }
}
