namespace ShareMonitor.Properties {
    using System;
    
    
    /// <summary>
    ///  厳密に型指定されたリソース クラスなどを検索するためのコード
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが生成されました
    // このクラスに変更を加えるには、.ResX ファイルを編集してから、
    // または、/str オプションを指定してメンバー名を再生成してから、
    // 実行し直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///  このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ShareMonitor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  このリソース クラスを使用して、すべての資源検索の
        ///  現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccessCancelled {
            get {
                return ResourceManager.GetString("AccessCancelled", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap AccessFailed_16x16 {
            get {
                object obj = ResourceManager.GetObject("AccessFailed_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Accessing_File {
            get {
                object obj = ResourceManager.GetObject("Accessing_File", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AccessWaitingDetail {
            get {
                return ResourceManager.GetString("AccessWaitingDetail", resourceCulture);
            }
        }
        
        internal static string AccessWaitingSummary {
            get {
                return ResourceManager.GetString("AccessWaitingSummary", resourceCulture);
            }
        }
        
        internal static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        internal static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap JALRANIX_Maintenance_Subscription_badge_120px {
            get {
                object obj = ResourceManager.GetObject("JALRANIX_Maintenance_Subscription_badge_120px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Ago {
            get {
                return ResourceManager.GetString("Ago", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Alert_16x16 {
            get {
                object obj = ResourceManager.GetObject("Alert_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Alert_24x24 {
            get {
                object obj = ResourceManager.GetObject("Alert_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AlertFailure_24x24 {
            get {
                object obj = ResourceManager.GetObject("AlertFailure_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BalloonCentralFileUpdated {
            get {
                return ResourceManager.GetString("BalloonCentralFileUpdated", resourceCulture);
            }
        }
        
        internal static string BalloonLocalOutdate {
            get {
                return ResourceManager.GetString("BalloonLocalOutdate", resourceCulture);
            }
        }
        
        internal static string BalloonOpenFailed {
            get {
                return ResourceManager.GetString("BalloonOpenFailed", resourceCulture);
            }
        }
        
        internal static string BalloonRequestDeny {
            get {
                return ResourceManager.GetString("BalloonRequestDeny", resourceCulture);
            }
        }
        
        internal static string BalloonRequestGrant {
            get {
                return ResourceManager.GetString("BalloonRequestGrant", resourceCulture);
            }
        }
        
        internal static string BalloonRequestNew {
            get {
                return ResourceManager.GetString("BalloonRequestNew", resourceCulture);
            }
        }
        
        internal static string BalloonRequestRetract {
            get {
                return ResourceManager.GetString("BalloonRequestRetract", resourceCulture);
            }
        }
        
        internal static string BalloonRLComplete {
            get {
                return ResourceManager.GetString("BalloonRLComplete", resourceCulture);
            }
        }
        
        internal static string BalloonRLFailed {
            get {
                return ResourceManager.GetString("BalloonRLFailed", resourceCulture);
            }
        }
        
        internal static string BalloonSameUsers {
            get {
                return ResourceManager.GetString("BalloonSameUsers", resourceCulture);
            }
        }
        
        internal static string BalloonSaveLocalComplete {
            get {
                return ResourceManager.GetString("BalloonSaveLocalComplete", resourceCulture);
            }
        }
        
        internal static string BalloonSTCcomplete {
            get {
                return ResourceManager.GetString("BalloonSTCcomplete", resourceCulture);
            }
        }
        
        internal static string BalloonSTCFailed {
            get {
                return ResourceManager.GetString("BalloonSTCFailed", resourceCulture);
            }
        }
        
        internal static string Blank {
            get {
                return ResourceManager.GetString("Blank", resourceCulture);
            }
        }
        
        internal static string BlankFive {
            get {
                return ResourceManager.GetString("BlankFive", resourceCulture);
            }
        }
        
        internal static string BracketLeft {
            get {
                return ResourceManager.GetString("BracketLeft", resourceCulture);
            }
        }
        
        internal static string BracketRight {
            get {
                return ResourceManager.GetString("BracketRight", resourceCulture);
            }
        }
        
        internal static string Build {
            get {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        
        internal static string Central {
            get {
                return ResourceManager.GetString("Central", resourceCulture);
            }
        }
        
        internal static string CentralLow {
            get {
                return ResourceManager.GetString("CentralLow", resourceCulture);
            }
        }
        
        internal static string CFAH {
            get {
                return ResourceManager.GetString("CFAH", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Checked_24x24 {
            get {
                object obj = ResourceManager.GetObject("Checked_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CloseFail {
            get {
                return ResourceManager.GetString("CloseFail", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Collapse_16x16 {
            get {
                object obj = ResourceManager.GetObject("Collapse_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CollapseGrayed_16x16 {
            get {
                object obj = ResourceManager.GetObject("CollapseGrayed_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Colon {
            get {
                return ResourceManager.GetString("Colon", resourceCulture);
            }
        }
        
        internal static string CommaSpace {
            get {
                return ResourceManager.GetString("CommaSpace", resourceCulture);
            }
        }
        
        internal static string CopyrightMark {
            get {
                return ResourceManager.GetString("CopyrightMark", resourceCulture);
            }
        }
        
        internal static string CopyrightMarkAscii {
            get {
                return ResourceManager.GetString("CopyrightMarkAscii", resourceCulture);
            }
        }
        
        internal static string CrashDetail {
            get {
                return ResourceManager.GetString("CrashDetail", resourceCulture);
            }
        }
        
        internal static string CrashSummary {
            get {
                return ResourceManager.GetString("CrashSummary", resourceCulture);
            }
        }
        
        internal static string CRE_CONFLICTDetail {
            get {
                return ResourceManager.GetString("CRE_CONFLICTDetail", resourceCulture);
            }
        }
        
        internal static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        internal static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        internal static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        internal static string DisconnectDetail {
            get {
                return ResourceManager.GetString("DisconnectDetail", resourceCulture);
            }
        }
        
        internal static string DisconnectedPart {
            get {
                return ResourceManager.GetString("DisconnectedPart", resourceCulture);
            }
        }
        
        internal static string Disk {
            get {
                return ResourceManager.GetString("Disk", resourceCulture);
            }
        }
        
        internal static string DiskFree {
            get {
                return ResourceManager.GetString("DiskFree", resourceCulture);
            }
        }
        
        internal static string DotRVT {
            get {
                return ResourceManager.GetString("DotRVT", resourceCulture);
            }
        }
        
        internal static string DownloadSpeed {
            get {
                return ResourceManager.GetString("DownloadSpeed", resourceCulture);
            }
        }
        
        internal static string EndStatus {
            get {
                return ResourceManager.GetString("EndStatus", resourceCulture);
            }
        }
        
        internal static string ErrorBuildNumberDetail {
            get {
                return ResourceManager.GetString("ErrorBuildNumberDetail", resourceCulture);
            }
        }
        
        internal static string ErrorBuildNumberSummary {
            get {
                return ResourceManager.GetString("ErrorBuildNumberSummary", resourceCulture);
            }
        }
        
        internal static string EXE {
            get {
                return ResourceManager.GetString("EXE", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Expand_16x16 {
            get {
                object obj = ResourceManager.GetObject("Expand_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ExpandGrayed_16x16 {
            get {
                object obj = ResourceManager.GetObject("ExpandGrayed_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ExpectedMinReleaseNumber {
            get {
                return ResourceManager.GetString("ExpectedMinReleaseNumber", resourceCulture);
            }
        }
        
        internal static string ExportFileFilter {
            get {
                return ResourceManager.GetString("ExportFileFilter", resourceCulture);
            }
        }
        
        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        internal static string Failtolaunch {
            get {
                return ResourceManager.GetString("Failtolaunch", resourceCulture);
            }
        }
        
        internal static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        internal static string Files {
            get {
                return ResourceManager.GetString("Files", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap FileUpdated_16x16 {
            get {
                object obj = ResourceManager.GetObject("FileUpdated_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FileUpdated_24x24 {
            get {
                object obj = ResourceManager.GetObject("FileUpdated_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Finished {
            get {
                return ResourceManager.GetString("Finished", resourceCulture);
            }
        }
        
        internal static string FinishTime {
            get {
                return ResourceManager.GetString("FinishTime", resourceCulture);
            }
        }
        
        internal static string Free {
            get {
                return ResourceManager.GetString("Free", resourceCulture);
            }
        }
        
        internal static string GB {
            get {
                return ResourceManager.GetString("GB", resourceCulture);
            }
        }
        
        internal static string Gbps {
            get {
                return ResourceManager.GetString("Gbps", resourceCulture);
            }
        }
        
        internal static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
        internal static string HistoryForCentralFile {
            get {
                return ResourceManager.GetString("HistoryForCentralFile", resourceCulture);
            }
        }
        
        internal static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        internal static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        internal static string IgnoreSaveLocal {
            get {
                return ResourceManager.GetString("IgnoreSaveLocal", resourceCulture);
            }
        }
        
        internal static string IsNotAccessible {
            get {
                return ResourceManager.GetString("IsNotAccessible", resourceCulture);
            }
        }
        
        internal static string Kbps {
            get {
                return ResourceManager.GetString("Kbps", resourceCulture);
            }
        }
        
        internal static string Local {
            get {
                return ResourceManager.GetString("Local", resourceCulture);
            }
        }
        
        internal static string LowDiscSpace {
            get {
                return ResourceManager.GetString("LowDiscSpace", resourceCulture);
            }
        }
        
        internal static string LowDiscSpaceDetail {
            get {
                return ResourceManager.GetString("LowDiscSpaceDetail", resourceCulture);
            }
        }
        
        internal static string LowPMDetail {
            get {
                return ResourceManager.GetString("LowPMDetail", resourceCulture);
            }
        }
        
        internal static string LowPMShort {
            get {
                return ResourceManager.GetString("LowPMShort", resourceCulture);
            }
        }
        
        internal static string LowVMDetail {
            get {
                return ResourceManager.GetString("LowVMDetail", resourceCulture);
            }
        }
        
        internal static string LowVMShort {
            get {
                return ResourceManager.GetString("LowVMShort", resourceCulture);
            }
        }
        
        internal static string MB {
            get {
                return ResourceManager.GetString("MB", resourceCulture);
            }
        }
        
        internal static string Mbps {
            get {
                return ResourceManager.GetString("Mbps", resourceCulture);
            }
        }
        
        internal static string MemoryException {
            get {
                return ResourceManager.GetString("MemoryException", resourceCulture);
            }
        }
        
        internal static string MidLineation {
            get {
                return ResourceManager.GetString("MidLineation", resourceCulture);
            }
        }
        
        internal static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        internal static string NoFileDetail {
            get {
                return ResourceManager.GetString("NoFileDetail", resourceCulture);
            }
        }
        
        internal static string NoFileSummary {
            get {
                return ResourceManager.GetString("NoFileSummary", resourceCulture);
            }
        }
        
        internal static string NoMonitorDetail {
            get {
                return ResourceManager.GetString("NoMonitorDetail", resourceCulture);
            }
        }
        
        internal static string NoMonitorSummary {
            get {
                return ResourceManager.GetString("NoMonitorSummary", resourceCulture);
            }
        }
        
        internal static string NotificationResolved {
            get {
                return ResourceManager.GetString("NotificationResolved", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Notify_16x16 {
            get {
                object obj = ResourceManager.GetObject("Notify_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Notify_24x24 {
            get {
                object obj = ResourceManager.GetObject("Notify_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NotYetFinished {
            get {
                return ResourceManager.GetString("NotYetFinished", resourceCulture);
            }
        }
        
        internal static string NumberOfReloads {
            get {
                return ResourceManager.GetString("NumberOfReloads", resourceCulture);
            }
        }
        
        internal static string OpenCentralFile {
            get {
                return ResourceManager.GetString("OpenCentralFile", resourceCulture);
            }
        }
        
        internal static string Opening {
            get {
                return ResourceManager.GetString("Opening", resourceCulture);
            }
        }
        
        internal static string OpeningCentralFile {
            get {
                return ResourceManager.GetString("OpeningCentralFile", resourceCulture);
            }
        }
        
        internal static string OptionDlgMessage {
            get {
                return ResourceManager.GetString("OptionDlgMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Options_16x16 {
            get {
                object obj = ResourceManager.GetObject("Options_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        internal static string Over {
            get {
                return ResourceManager.GetString("Over", resourceCulture);
            }
        }
        
        internal static string PartGranted {
            get {
                return ResourceManager.GetString("PartGranted", resourceCulture);
            }
        }
        
        internal static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        internal static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }
        
        internal static string PMFree {
            get {
                return ResourceManager.GetString("PMFree", resourceCulture);
            }
        }
        
        internal static string QueryChanges {
            get {
                return ResourceManager.GetString("QueryChanges", resourceCulture);
            }
        }
        
        internal static string QueryingChanges {
            get {
                return ResourceManager.GetString("QueryingChanges", resourceCulture);
            }
        }
        
        internal static string Reason {
            get {
                return ResourceManager.GetString("Reason", resourceCulture);
            }
        }
        
        internal static string Reloading {
            get {
                return ResourceManager.GetString("Reloading", resourceCulture);
            }
        }
        
        internal static string ReloadingLatest {
            get {
                return ResourceManager.GetString("ReloadingLatest", resourceCulture);
            }
        }
        
        internal static string ReloadLatest {
            get {
                return ResourceManager.GetString("ReloadLatest", resourceCulture);
            }
        }
        
        internal static string RequestDeny {
            get {
                return ResourceManager.GetString("RequestDeny", resourceCulture);
            }
        }
        
        internal static string RequestDenyBy {
            get {
                return ResourceManager.GetString("RequestDenyBy", resourceCulture);
            }
        }
        
        internal static string RequestGrant {
            get {
                return ResourceManager.GetString("RequestGrant", resourceCulture);
            }
        }
        
        internal static string RequestGrantdBy {
            get {
                return ResourceManager.GetString("RequestGrantdBy", resourceCulture);
            }
        }
        
        internal static string RequestPend {
            get {
                return ResourceManager.GetString("RequestPend", resourceCulture);
            }
        }
        
        internal static string RequestRedirectPend {
            get {
                return ResourceManager.GetString("RequestRedirectPend", resourceCulture);
            }
        }
        
        internal static string RequestRedirectTo {
            get {
                return ResourceManager.GetString("RequestRedirectTo", resourceCulture);
            }
        }
        
        internal static string RequestRetract {
            get {
                return ResourceManager.GetString("RequestRetract", resourceCulture);
            }
        }
        
        internal static string RequestStatusAnd {
            get {
                return ResourceManager.GetString("RequestStatusAnd", resourceCulture);
            }
        }
        
        internal static string RequestStatusResponse {
            get {
                return ResourceManager.GetString("RequestStatusResponse", resourceCulture);
            }
        }
        
        internal static string RequestStatusWaiting {
            get {
                return ResourceManager.GetString("RequestStatusWaiting", resourceCulture);
            }
        }
        
        internal static string ResolveDetail {
            get {
                return ResourceManager.GetString("ResolveDetail", resourceCulture);
            }
        }
        
        internal static string RevitWorksharingMonitorHelp {
            get {
                return ResourceManager.GetString("RevitWorksharingMonitorHelp", resourceCulture);
            }
        }
        
        internal static string SameUserDetail {
            get {
                return ResourceManager.GetString("SameUserDetail", resourceCulture);
            }
        }
        
        internal static string SameUserSummary {
            get {
                return ResourceManager.GetString("SameUserSummary", resourceCulture);
            }
        }
        
        internal static string SaveChangesToCentral {
            get {
                return ResourceManager.GetString("SaveChangesToCentral", resourceCulture);
            }
        }
        
        internal static string SavetoCentral {
            get {
                return ResourceManager.GetString("SavetoCentral", resourceCulture);
            }
        }
        
        internal static string Saving {
            get {
                return ResourceManager.GetString("Saving", resourceCulture);
            }
        }
        
        internal static string SavingChangesToCentral {
            get {
                return ResourceManager.GetString("SavingChangesToCentral", resourceCulture);
            }
        }
        
        internal static string SavingLocalFile {
            get {
                return ResourceManager.GetString("SavingLocalFile", resourceCulture);
            }
        }
        
        internal static string SavingtoCentral {
            get {
                return ResourceManager.GetString("SavingtoCentral", resourceCulture);
            }
        }
        
        internal static string SemiColon {
            get {
                return ResourceManager.GetString("SemiColon", resourceCulture);
            }
        }
        
        internal static string ShortSecond {
            get {
                return ResourceManager.GetString("ShortSecond", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ShowHistory_16x16 {
            get {
                object obj = ResourceManager.GetObject("ShowHistory_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Slash {
            get {
                return ResourceManager.GetString("Slash", resourceCulture);
            }
        }
        
        internal static string SlogIsInvalidDetail {
            get {
                return ResourceManager.GetString("SlogIsInvalidDetail", resourceCulture);
            }
        }
        
        internal static string SlogIsInvalidSummary {
            get {
                return ResourceManager.GetString("SlogIsInvalidSummary", resourceCulture);
            }
        }
        
        internal static string SlowNetWorkDetail {
            get {
                return ResourceManager.GetString("SlowNetWorkDetail", resourceCulture);
            }
        }
        
        internal static string SlowNetworkSummary {
            get {
                return ResourceManager.GetString("SlowNetworkSummary", resourceCulture);
            }
        }
        
        internal static string SomeUsers {
            get {
                return ResourceManager.GetString("SomeUsers", resourceCulture);
            }
        }
        
        internal static string SortedBy {
            get {
                return ResourceManager.GetString("SortedBy", resourceCulture);
            }
        }
        
        internal static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        internal static string STCAccessDenyDetail {
            get {
                return ResourceManager.GetString("STCAccessDenyDetail", resourceCulture);
            }
        }
        
        internal static string STCAccessUnknownDetail {
            get {
                return ResourceManager.GetString("STCAccessUnknownDetail", resourceCulture);
            }
        }
        
        internal static string STCpairBackingUpCentral {
            get {
                return ResourceManager.GetString("STCpairBackingUpCentral", resourceCulture);
            }
        }
        
        internal static string STCpairBackingUpLocal {
            get {
                return ResourceManager.GetString("STCpairBackingUpLocal", resourceCulture);
            }
        }
        
        internal static string STCpairBackUpCentral {
            get {
                return ResourceManager.GetString("STCpairBackUpCentral", resourceCulture);
            }
        }
        
        internal static string STCpairBackUpLocal {
            get {
                return ResourceManager.GetString("STCpairBackUpLocal", resourceCulture);
            }
        }
        
        internal static string StrCentralFileAccess {
            get {
                return ResourceManager.GetString("StrCentralFileAccess", resourceCulture);
            }
        }
        
        internal static string StrEditingRequest {
            get {
                return ResourceManager.GetString("StrEditingRequest", resourceCulture);
            }
        }
        
        internal static string StrExport {
            get {
                return ResourceManager.GetString("StrExport", resourceCulture);
            }
        }
        
        internal static string StrHeaderOutOfDateToolTip {
            get {
                return ResourceManager.GetString("StrHeaderOutOfDateToolTip", resourceCulture);
            }
        }
        
        internal static string StrNoRevitSession {
            get {
                return ResourceManager.GetString("StrNoRevitSession", resourceCulture);
            }
        }
        
        internal static string StrNotification {
            get {
                return ResourceManager.GetString("StrNotification", resourceCulture);
            }
        }
        
        internal static string StrReadingSlog {
            get {
                return ResourceManager.GetString("StrReadingSlog", resourceCulture);
            }
        }
        
        internal static string SuffixCommon {
            get {
                return ResourceManager.GetString("SuffixCommon", resourceCulture);
            }
        }
        
        internal static string SuffixFirst {
            get {
                return ResourceManager.GetString("SuffixFirst", resourceCulture);
            }
        }
        
        internal static string SuffixSecond {
            get {
                return ResourceManager.GetString("SuffixSecond", resourceCulture);
            }
        }
        
        internal static string SuffixThird {
            get {
                return ResourceManager.GetString("SuffixThird", resourceCulture);
            }
        }
        
        internal static string SystemDlgMessage {
            get {
                return ResourceManager.GetString("SystemDlgMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap SystemPerformance_16x16 {
            get {
                object obj = ResourceManager.GetObject("SystemPerformance_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string TheCentralFileServer {
            get {
                return ResourceManager.GetString("TheCentralFileServer", resourceCulture);
            }
        }
        
        internal static string TheRequestedRevitFile {
            get {
                return ResourceManager.GetString("TheRequestedRevitFile", resourceCulture);
            }
        }
        
        internal static string TheUserIsNotUsing {
            get {
                return ResourceManager.GetString("TheUserIsNotUsing", resourceCulture);
            }
        }
        
        internal static string TheUserIsNotWorkingIn {
            get {
                return ResourceManager.GetString("TheUserIsNotWorkingIn", resourceCulture);
            }
        }
        
        internal static string TheWorksharingMonitor {
            get {
                return ResourceManager.GetString("TheWorksharingMonitor", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string ToCentral {
            get {
                return ResourceManager.GetString("ToCentral", resourceCulture);
            }
        }
        
        internal static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        internal static string TotalTime {
            get {
                return ResourceManager.GetString("TotalTime", resourceCulture);
            }
        }
        
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        internal static string UpdateLocalFile {
            get {
                return ResourceManager.GetString("UpdateLocalFile", resourceCulture);
            }
        }
        
        internal static string UpdatingLocalFile {
            get {
                return ResourceManager.GetString("UpdatingLocalFile", resourceCulture);
            }
        }
        
        internal static string UploadSpeed {
            get {
                return ResourceManager.GetString("UploadSpeed", resourceCulture);
            }
        }
        
        internal static string Used {
            get {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }
        
        internal static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        internal static string VMFree {
            get {
                return ResourceManager.GetString("VMFree", resourceCulture);
            }
        }
        
        internal static string Waiting {
            get {
                return ResourceManager.GetString("Waiting", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon WM {
            get {
                object obj = ResourceManager.GetObject("WM", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string WorkingInCentral {
            get {
                return ResourceManager.GetString("WorkingInCentral", resourceCulture);
            }
        }
        
        internal static string WorkingInLocal {
            get {
                return ResourceManager.GetString("WorkingInLocal", resourceCulture);
            }
        }
        
        internal static string WSMForRevitCaption {
            get {
                return ResourceManager.GetString("WSMForRevitCaption", resourceCulture);
            }
        }
        
        internal static string Zero {
            get {
                return ResourceManager.GetString("Zero", resourceCulture);
            }
        }
    }
}
