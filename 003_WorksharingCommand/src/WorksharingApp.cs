/*
 * Registers a ribbon panel with one push button when the host application starts, and the button
 * runs the command class in the same assembly. The assembly's location is read once into a static
 * field. It serves both as the path the host loads the command from and as the folder that holds
 * the button's icons. Any exception during panel setup is caught and shown in a dialog, and
 * startup still reports success.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;


namespace WorksharingCommand
{
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class WorksharingApp : IExternalApplication
    {
        /// <summary>
        /// Points at the assembly that contains the command class. Both classes share this
        /// assembly, so the host loads the button's command from this same file.
        /// </summary>
        static string AssemblyLocation = typeof(WorksharingCommand).Assembly.Location;

        public Result OnStartup(UIControlledApplication uiApplication)
        {
            try
            {
                // Add the Collaboration ribbon panel.
                RibbonPanel panel = uiApplication.CreateRibbonPanel(WorkSharingCommand.Properties.Resource.WSMName);

                // Make the panel visible.
                panel.Enabled = true;
                panel.Visible = true;
            
                // Add the Worksharing Monitor button.
                PushButton pushButton = panel.AddItem(new PushButtonData(
                    "WSM Button",
                    WorkSharingCommand.Properties.Resource.ButtonText,
                    AssemblyLocation,
                    "WorksharingCommand.WorksharingCommand")) as PushButton;

                // Set the ribbon button image.
                pushButton.Image = new System.Windows.Media.Imaging.BitmapImage(
                    new Uri(Path.GetDirectoryName(AssemblyLocation) + Path.DirectorySeparatorChar + "WorksharingMonitor.ico"));
                pushButton.LargeImage = new System.Windows.Media.Imaging.BitmapImage(
                    new Uri(Path.GetDirectoryName(AssemblyLocation) + Path.DirectorySeparatorChar + "WorksharingMonitor_32.ico"));
                pushButton.Enabled = true;
                pushButton.Visible = true;
                pushButton.AvailabilityClassName = "WorksharingCommand.WorksharingCommand";

                // This is a help topic ID in the host's help, not a link.
                ContextualHelp contextHelp = new ContextualHelp(ContextualHelpType.Context, "HID_WSM_STARTING");
                pushButton.SetContextualHelp(contextHelp);
            }
            catch
            {
                // Startup still returns Succeeded after this message, so a setup failure is only
                // shown to the user and is not passed back to the host.
                TaskDialog.Show(WorkSharingCommand.Properties.Resource.WSMName, WorkSharingCommand.Properties.Resource.FailureMessage);
            }

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
