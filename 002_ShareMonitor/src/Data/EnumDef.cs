namespace ShareMonitor.Data;

/// <summary>
/// Define the result of Test.
/// </summary>
public enum Result
{ 
    Failed,     // Assessment failed, the item did not match the specified conditions.
    Successed,  // The assessment was successfully passed, and the item matched the specified conditions.
    Cancel,     // Assessment cancellation. For example, the user clicked the cancel button.
    Error,      // Evaluate that the operation cannot continue due to an exception, such as a network problem.
    Exception,  // Evaluate exception.
}

public enum SlogEventTag
{ 
    AddTabPage,
    RemoveTabPage,
    DataUpdated,
}

public enum FormState
{ 
    /// <summary>
    /// Typical states of the monitor form.
    /// </summary>
    Hide,        // The form is not shown.
    Showing,     // The form is in a process of switching visible state.
    Static,      // The form is static with a mode.
    UserControl, // User Control works.
    CheckOut,    // The form is in the process of checking out the central file.
}

/// <summary>
/// Lifecycle states of a tracked session record; the two Initialize values mark start-up.
/// </summary>
public enum RecordStatus
{
    Unknown,
    New,
    Open,
    Close,
    Rename,
    Waiting,
    Update,
    InitializeStart,            // Initialize Start
    Initializing,               // Initialize is working
}

public enum PosDef
{
    GUID,
    Date,
    Time,
    Command,
    Others
}

/// <summary>
/// Status of an editing request between users.
/// </summary>
public enum ERStatus
{
    Unknown,
    Pending,
    FullGranted,
    Granted,
    Denied,
    Redirected,
    OutDate,
    Retract,
    Disabled,

}

/// <summary>
/// Progress of a central-file action; Completed, Failed and Cancelled end it.
/// </summary>
public enum CAStatus
{
    Unknown,
    Waiting,
    /// <summary>
    /// Comment kept from source; the value is a preparation step before saving.
    /// </summary>
    PreparingSave,           // Paring file and save backup file
    PairLocal,
    PairCentral,
    ReloadingLatest,         // If pull latest, make a message.
    Updating,
    SavingFile,              // Core behaviors
    SavingLocal,
    OpeningFile,
    Completed,
    Failed,
    Cancelled,
    PreparingLoad,          // Paring file and save backup file
}

/// <summary>
/// Kind of central-file action whose progress CAStatus tracks.
/// </summary>
public enum CAAction
{
    Unknown,
    RL,                 // Reload Latest
    STC,                // Shared to Central
    Open,               // Central Open
    Other,              // The action has not been recorded in detail.
    OpenLocal,          // Open local file
}


/// <summary>
/// Stage shown to the user while a sync step runs; Hided means nothing is shown.
/// </summary>
public enum StepStageType
{ 
    None,
    QueryingChanges,            // Current user query changes in central file.
    UpdatingLocalFile,          // Loading the updates to the user local file.
    SavingChangesToCentral,     // User local file is saving changes to central file.
    SavingLocalFile,            // Saving local file.
    BackUpLocal,                // Back up local file
    BackUpCentral,              // Back up central file
    OpeningCentralFile,         // Opening central file
    ReloadingLatest,            // Dynamic Loading
    ReloadingLatestUpdate,      // Write loading message
    Hided,                      // Hide information
    Unknown, 
}

/// <summary>
/// Kinds of tray balloon messages; several share names with AlertType values.
/// </summary>
public enum BalloonMessageType
{
    Unknown,
    SolvedNotification,
    GetRequest,
    GrantedOrDenied,
    NoMonitor,
    NoFile,
    STCCompleted,
    STCFailed,
    STCWaiting,
    RLCompleted,
    RLFailed,
    CentralFileUpdated,
    OpenFailed,
    SameUser,
    InvalidSlogHeader,
    Crash,
    InvalidBuild,
    VMemery,
    PMemery,
    DisNetwork,
    DiscSpace,
    SlowNetwork,
}

/// <summary>
/// Indicates type of alert.
/// </summary>
public enum AlertType
{
    Unknown,
    NoMonitor,
    NoFile,
    STCWaiting,
    Crash,
    VMemery,
    PMemery,
    /// <summary>
    /// The network-loss alert is split by whether any tab page is open.
    /// </summary>
    DisNetworkHasPage,
    DisNetworkNoPage,
    DiscSpace,
    SlowNetwork,
    SameUser,
    InvalidSlogHeader,
    InvalidBuild
}

public enum IconType
{
    ProcessBar,
    Failed,
    Waiting,
}
