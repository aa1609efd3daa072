// Stand-in for the CAD host program's API, which can't be had here: only the namespaces, types and
// members the add-ins use. The host example (stubs/HostExample) plays the host: it sets the values
// and raises the events. A journal comment and a task dialog are written to standard output.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        English_USA, German, Spanish, French, Italian, Dutch, Chinese_Simplified, Chinese_Traditional,
        Japanese, Korean, Russian, Czech, Polish, Hungarian, Brazilian_Portuguese
    }

    public class Application
    {
        public string VersionNumber { get; set; }

        public LanguageType Language { get; set; }

        /// <summary>
        /// This host is a release build.
        /// </summary>
        public static bool IsPreviewRelease() => false;

        public void WriteJournalComment(string comment, bool timeStamp)
        {
            Console.WriteLine("journal: " + (timeStamp ? DateTime.Now + " " : string.Empty) + comment);
        }
    }

    public class ControlledApplication
    {
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved;
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs;

        public void RaiseDocumentOpened(Document document) => DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));

        public void RaiseDocumentClosing(Document document) => DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document));

        public void RaiseDocumentSaved(Document document) => DocumentSaved?.Invoke(this, new DocumentSavedEventArgs(document));

        public void RaiseDocumentSavedAs(Document document) => DocumentSavedAs?.Invoke(this, new DocumentSavedAsEventArgs(document));
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet { }

    public class CategorySet { }

    public class View
    {
        public string UniqueId { get; set; }
    }

    public class ModelPath
    {
        public ModelPath(string path) { UserVisiblePath = path; }

        internal string UserVisiblePath { get; }
    }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path.UserVisiblePath;
    }

    public class Document
    {
        public bool IsWorkshared { get; set; }

        public string PathName { get; set; }

        public View ActiveView { get; set; }

        public ModelPath WorksharingCentralModelPath { get; set; }

        public ModelPath GetWorksharingCentralModelPath() => WorksharingCentralModelPath;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public abstract class DocumentEventArgs : EventArgs
    {
        protected DocumentEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }

    public class DocumentOpenedEventArgs : DocumentEventArgs
    {
        public DocumentOpenedEventArgs(Document document) : base(document) { }
    }

    public class DocumentClosingEventArgs : DocumentEventArgs
    {
        public DocumentClosingEventArgs(Document document) : base(document) { }
    }

    public class DocumentSavedEventArgs : DocumentEventArgs
    {
        public DocumentSavedEventArgs(Document document) : base(document) { }
    }

    public class DocumentSavedAsEventArgs : DocumentEventArgs
    {
        public DocumentSavedAsEventArgs(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ExecutedEventArgs : EventArgs { }

    public class CanExecuteEventArgs : EventArgs
    {
        public bool CanExecute { get; set; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public enum ContextualHelpType { Url, Context }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public static class TaskDialog
    {
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine("task dialog: " + title + ": " + mainInstruction);
        }
    }

    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; }
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class RevitCommandId
    {
        private RevitCommandId(string name) { Name = name; }

        public string Name { get; }

        /// <summary>
        /// Here any name gives a command id, whereas Revit gives null for a name it does not know.
        /// </summary>
        public static RevitCommandId LookupCommandId(string name) => new RevitCommandId(name);
    }

    public class AddInCommandBinding
    {
        public AddInCommandBinding(RevitCommandId commandId) { CommandId = commandId; }

        public RevitCommandId CommandId { get; }

        public event EventHandler<ExecutedEventArgs> Executed;
        public event EventHandler<CanExecuteEventArgs> CanExecute;

        /// <summary>
        /// The host runs a bound command when it can execute; the sender is the UIApplication.
        /// </summary>
        public bool RaiseExecuted(UIApplication sender)
        {
            CanExecuteEventArgs canExecute = new CanExecuteEventArgs();
            CanExecute?.Invoke(sender, canExecute);
            if (canExecute.CanExecute)
            {
                Executed?.Invoke(sender, new ExecutedEventArgs());
            }
            return canExecute.CanExecute;
        }
    }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType type, string helpPath) { }
    }

    public abstract class RibbonItemData { }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) { }
    }

    public abstract class RibbonItem
    {
        /// <summary>
        /// These start false here, whereas Revit creates ribbon items enabled and visible.
        /// </summary>
        public bool Enabled { get; set; }

        public bool Visible { get; set; }
    }

    public class PushButton : RibbonItem
    {
        public ImageSource Image { get; set; }

        public ImageSource LargeImage { get; set; }

        public string AvailabilityClassName { get; set; }

        public void SetContextualHelp(ContextualHelp help) { }
    }

    public class RibbonPanel
    {
        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Here this always returns a new PushButton, whatever the data, and nothing is kept on the
        /// panel. Revit adds the item and returns the type that matches the data.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData data) => new PushButton();
    }

    public class UIControlledApplication
    {
        public UIControlledApplication(ControlledApplication controlledApplication)
        {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; }

        public List<AddInCommandBinding> CommandBindings { get; } = new List<AddInCommandBinding>();

        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId commandId)
        {
            AddInCommandBinding binding = new AddInCommandBinding(commandId);
            CommandBindings.Add(binding);
            return binding;
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => new RibbonPanel();
    }
}
