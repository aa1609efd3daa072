namespace WorksharingCommand
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;

    /// <summary>
    /// Implements the IExternalApplication interface
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    public class WorksharingApp : IExternalApplication
    {
        /// <summary>
        /// Path of the add-in
        /// </summary>
        private static string AssemblyLocation = typeof(WorksharingCommand).Assembly.Location;

        /// <summary>
        /// Called after Revit Loadup
        /// Bind the Worksharing Monitor command
        /// </summary>
        public Result OnStartup(UIControlledApplication uiApplication)
        {
            try
            {
                // Find the Worksharing command
                RevitCommandId wsmCommandID = RevitCommandId.LookupCommandId("ID_WORKSHARING_MONITOR");
                // Binding replaces the built-in Worksharing Monitor command, so the host's own
                // handler no longer runs; only Executed below does.
                AddInCommandBinding wsmCommand = uiApplication.CreateAddInCommandBinding(wsmCommandID);

                // Subscribe to the Executed event. We can use it to find out when the command is about to be executed
                wsmCommand.Executed += new EventHandler<Autodesk.Revit.UI.Events.ExecutedEventArgs>(Executed);

                // Without a CanExecute handler the overridden command could stay disabled; this
                // keeps it always available.
                wsmCommand.CanExecute += new EventHandler<CanExecuteEventArgs>(CanExecute);
            }
            catch
            {
                // Show a message if Worksharing Monitor failed to create because something went wrong.
                TaskDialog.Show(WorkSharingCommand.Properties.Resource.WSMName, WorkSharingCommand.Properties.Resource.FailureMessage);
            }
            // Succeeded is returned even when binding fails, so the add-in stays loaded after the
            // failure dialog.
            return Result.Succeeded;
        }

        /// <summary>
        /// This method is called when a command is about to be executed.
        /// </summary>
        public void Executed(object sender, Autodesk.Revit.UI.Events.ExecutedEventArgs e)
        {
            // Sender is expected to be the UIApplication; anything else makes the command silently
            // do nothing.
            UIApplication uiApp = sender as UIApplication; // a reference to Revit Application
            if(uiApp == null)
            {
                return;
            }

            WorksharingCommand wsmCmd = new WorksharingCommand();
            // Result is ignored; failures surface only through the journal or not at all.
            wsmCmd.Execute(uiApp);
        }

        public void CanExecute(object sender, CanExecuteEventArgs e)
        {
            // sets the Command's CanExecute as True
            e.CanExecute = true;
        }

         /// <summary>
        /// Called at Revit Shutdown
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
