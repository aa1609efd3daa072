/*
 * Holds the monitor's user settings in static state and moves them between memory and the Windows
 * registry. Constructing a ShareOptions reads the per-user key into the nested General,
 * CentralFileAccess, EditingRequests and Notifications holders. It then reads the install path and
 * language from the machine key and applies that culture to the current thread's UI and to the
 * resource strings. SaveOptionSetting writes the same holders back under the same value names.
 * Because everything is static, all readers in the process share the values, and InstallPath stays
 * empty until a ShareOptions has been constructed. PfmDlgSettings bundles on-top and opacity
 * values, and CommonSetting keeps process-wide activation, tab and DPI state.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;

namespace ShareMonitor.Data
{
    /// <summary>
    /// Immutable set of dialog display options; default(PfmDlgSettings) has TopMost false and both
    /// opacities 0, whereas either constructor sets full-mode opacity to 1.0.
    /// </summary>
    public struct PfmDlgSettings
    {
        /// <summary>
        /// FullModeOpacity cannot be chosen here; it is always DefaultFullModeOpacity, and only the
        /// on-top flag and thin-mode opacity come from the caller.
        /// </summary>
        public PfmDlgSettings(bool topMost, double thinModeOpacity)
        {
            m_topMost = topMost;
            m_fullModeOpacity = DefaultFullModeOpacity;
            m_thinModeOpacity = thinModeOpacity;
        }

        /// <summary>
        /// Chains to the two-argument constructor with the 0.7 default, so new PfmDlgSettings(true)
        /// yields TopMost true, FullModeOpacity 1.0 and ThinModeOpacity 0.7.
        /// </summary>
        public PfmDlgSettings(bool topMost) : this(topMost, DefaultThinModeOpacity) { }

        public bool TopMost { get { return m_topMost; } }

        public double FullModeOpacity { get { return m_fullModeOpacity; } }

        public double ThinModeOpacity { get { return m_thinModeOpacity; } }

        #region FIELDS

        private bool m_topMost;
        private double m_fullModeOpacity;
        private double m_thinModeOpacity;

        const double DefaultThinModeOpacity = 0.7;
        const double DefaultFullModeOpacity = 1.0;
        #endregion
    }

    /// <summary>
    /// 用于保存和读取Worksharing Monitor插件的设置。
    /// 这些设置可以由用户修改。
    /// </summary>
    public class ShareOptions
    {
        /// <summary>
        /// Process-wide flag that this file only stores; nothing here reads, loads or saves it.
        /// </summary>
        public static bool IsChangedTop
        {
            get { return m_isChangedTop; }
            set { m_isChangedTop = value; }
        }

        /// <summary>
        /// 获取Worksharing Monitor插件的安装位置
        /// </summary>
        public static string InstallPath
        {
            get
            {
                return m_installPath;
            }
        }

        public ShareOptions(CultureInfo forceToCulture = null)
        {
            // rootKey is reused for both hives; each block closes it before the next assignment,
            // and a null key is skipped.
            RegistryKey rootKey = null;
            try
            {
                rootKey = ReadInstallInfoKey(Registry.CurrentUser);
                int regValue = 0;

                // Each GetValue result is unboxed to int, so a value that is absent or not a DWORD
                // throws. The catch then skips every later read, leaving those settings at their
                // field defaults while the ones already read stay applied. A null key from
                // ReadInstallInfoKey fails the same way on the first read.
                regValue = (int)rootKey.GetValue("EnableMonitorOnTop");
                // Boolean flags are written only when the stored number differs from the field
                // default: here 1 turns IsOnTop on, while 0 or any other number leaves the current
                // value unchanged.
                if (1 == regValue)
                {
                    General.IsOnTop = true;
                }
                regValue = (int)rootKey.GetValue("EnableDAStay");
                if (1 == regValue)
                {
                    General.IsStay = true;
                }
                regValue = (int)rootKey.GetValue("EnableDADisappear");
                // IsDisappear defaults to true, so the test is inverted and only a stored 0 clears
                // it.
                if (0 == regValue)
                {
                    General.IsDisappear = false;
                }
                // Numeric settings such as the stay time, dialog indexes and Transparency are
                // copied as stored, with no range check.
                regValue = (int)rootKey.GetValue("DAStaySecond");
                General.Second = regValue;

                regValue = (int)rootKey.GetValue("EnableShowDAWhenSTCComplete");
                if (0 == regValue)
                {
                    CentralFileAccess.IsShowSTCComplete = false;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenSTCFail");
                if (1 == regValue)
                {
                    CentralFileAccess.IsShowSTCFail = true;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenRLComplete");
                if (1 == regValue)
                {
                    CentralFileAccess.IsShowRLComplete = true;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenRLFail");
                if (1 == regValue)
                {
                    CentralFileAccess.IsShowRLFail = true;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenOutOfDate");
                if (1 == regValue)
                {
                    CentralFileAccess.IsShowOutDate = true;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenGetRequest");
                if (0 == regValue)
                {
                    EditingRequests.IsShowGetRequest = false;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenRequestGrantedDenied");
                if (0 == regValue)
                {
                    EditingRequests.IsShowGrantDeny = false;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenGetNotification");
                if (0 == regValue)
                {
                    Notifications.IsShowGetNotification = false;
                }
                regValue = (int)rootKey.GetValue("EnableShowDAWhenSituationResolved");
                if (1 == regValue)
                {
                    Notifications.IsShowResolved = true;
                }
                regValue = (int)rootKey.GetValue("IndexForCFAHDlg");
                General.IndexCFAHDlg = regValue;
                regValue = (int)rootKey.GetValue("IndexForERHDlg");
                General.IndexERHDlg = regValue;
                regValue = (int)rootKey.GetValue("EnablePerformanceOnTop");
                if (1 == regValue)
                {
                    General.IsPerformanceOnTop = true;
                }
                regValue = (int)rootKey.GetValue("Transparency");
                General.Transparency = regValue;
            }
            catch (Exception ex)
            {
            }

            if (null != rootKey)
            {
                rootKey.Close();
            }

            try
            {
                // InstallLocation is read before the language. If this key cannot be opened, the
                // exception also skips the culture assignment, even when forceToCulture was
                // supplied, and m_cultureInfo keeps its earlier value.
                rootKey = ReadInstallInfoKey(Registry.LocalMachine);
                m_installPath = (string)rootKey.GetValue("InstallLocation");
                if (null == forceToCulture)
                {
                    // The language is stored as a string holding a numeric locale ID; for example
                    // "1033" becomes 1033 and is passed to CultureInfo(int). A non-numeric string
                    // makes Convert.ToInt32 throw, which leaves the previous culture in place.
                    string cultureID = (string)rootKey.GetValue("RWMLanguage");
                    int id = Convert.ToInt32(cultureID);
                    m_cultureInfo = new CultureInfo(id);
                }
                else
                {
                    m_cultureInfo = forceToCulture;
                }
            }
            catch (Exception ex)
            { }
            if (null != rootKey)
            {
                rootKey.Close();
            }

            // Both culture setters run even when the reads above failed. They apply whatever
            // m_cultureInfo holds, which at first is the thread culture captured when the class
            // was initialized.
            SetFormCulture();
            SetStringCulture();
        }

        /// <summary>
        /// Returns the settings key under baseKey, opened read-only, trying the native path first
        /// and then the 32-bit redirected path; the caller owns the returned key and must close it.
        /// </summary>
        private RegistryKey ReadInstallInfoKey(RegistryKey baseKey)
        {
            RegistryKey wmKey = null;
            try
            {
                // The whole path is opened at once, so no intermediate key is left open; a missing
                // key anywhere on it leaves wmKey null, and the 32-bit registry view below is tried.
                wmKey = baseKey.OpenSubKey(@"Software\Autodesk\Revit\Worksharing Monitor for Autodesk Revit 2027");
            }
            catch (Exception ex)
            { }
            if (null == wmKey)
            {
                // A missing key here makes the method return null, and the caller's next GetValue
                // throws inside its own try.
                wmKey = baseKey.OpenSubKey(@"Software\Wow6432Node\Autodesk\Revit\Worksharing Monitor for Autodesk Revit 2027");
            }
            return wmKey;
        }

        /// <summary>
        /// Writes each setting that the constructor reads, under the same value names and as
        /// DWORDs, so a save followed by a new ShareOptions restores them. CreateSubKey opens or
        /// creates the per-user key outside the try, so a failure there reaches the caller;
        /// failures while writing are swallowed and the key is still closed.
        /// </summary>
        public static void SaveOptionSetting()
        {

            RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(@"Software\Autodesk\Revit\Worksharing Monitor for Autodesk Revit 2027");
            try
            {
                // Booleans are stored as 1 or 0 to match the 1/0 tests in the constructor.
                rootKey.SetValue("EnableMonitorOnTop", (General.IsOnTop) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableDAStay", (General.IsStay) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableDADisappear", (General.IsDisappear) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("DAStaySecond", General.Second, RegistryValueKind.DWord);

                rootKey.SetValue("EnableShowDAWhenSTCComplete", (CentralFileAccess.IsShowSTCComplete) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenSTCFail", (CentralFileAccess.IsShowSTCFail) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenRLComplete", (CentralFileAccess.IsShowRLComplete) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenRLFail", (CentralFileAccess.IsShowRLFail) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenOutOfDate", (CentralFileAccess.IsShowOutDate) ? 1 : 0, RegistryValueKind.DWord);

                rootKey.SetValue("EnableShowDAWhenGetRequest", (EditingRequests.IsShowGetRequest) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenRequestGrantedDenied", (EditingRequests.IsShowGrantDeny) ? 1 : 0, RegistryValueKind.DWord);

                rootKey.SetValue("EnableShowDAWhenGetNotification", (Notifications.IsShowGetNotification) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("EnableShowDAWhenSituationResolved", (Notifications.IsShowResolved) ? 1 : 0, RegistryValueKind.DWord);

                rootKey.SetValue("IndexForCFAHDlg", General.IndexCFAHDlg, RegistryValueKind.DWord);
                rootKey.SetValue("IndexForERHDlg", General.IndexERHDlg, RegistryValueKind.DWord);

                rootKey.SetValue("EnablePerformanceOnTop", (General.IsPerformanceOnTop) ? 1 : 0, RegistryValueKind.DWord);
                rootKey.SetValue("Transparency", General.Transparency, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            { }
            if (null != rootKey)
            {
                rootKey.Close();
            }
        }

        /// <summary>
        /// Sets the UI culture of the calling thread only, so forms built on this thread afterwards
        /// pick up localized resources; other threads keep their own UI culture.
        /// </summary>
        private void SetFormCulture()
        {
            Thread.CurrentThread.CurrentUICulture = m_cultureInfo;
        }

        /// <summary>
        /// Makes lookups through the generated Properties.Resources class use this culture no
        /// matter which thread asks.
        /// </summary>
        private void SetStringCulture()
        {
            Properties.Resources.Culture = m_cultureInfo;
        }

        /// <summary>
        /// These are static, so every instance and the static members share them; the constructor
        /// is the only writer of the install path and culture here.
        /// </summary>
        private static bool m_isChangedTop = false;
        private static String m_installPath = String.Empty;
        /// <summary>
        /// Captured once at type initialization from the thread's formatting culture, and used when
        /// the machine key gives no usable language and no culture is forced.
        /// </summary>
        private static CultureInfo m_cultureInfo = Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// 定义了可以修改的通用信息变量
        /// </summary>
        public struct General
        {
            public static bool IsOnTop
            {
                get { return isOnTop; }
                set { isOnTop = value; }
            }
            public static bool IsStay
            {
                get { return isStay; }
                set { isStay = value; }
            }
            public static bool IsDisappear
            {
                get { return isDisappear; }
                set { isDisappear = value; }
            }
            public static int Second
            {
                get { return second; }
                set { second = value; }
            }
            public static bool IsConnecting
            {
                // Evaluated fresh on every read through Win32API.InternetGetConnectedState, so the
                // answer can change between reads.
                get
                {
                    int desc = 0;
                    // desc receives flags from the call but is never inspected; only the call's
                    // result, passed through Convert.ToBoolean, decides the answer.
                    if (true != Convert.ToBoolean(Win32API.InternetGetConnectedState(ref desc, 0)))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                set { isConnecting = value; }
            }
            public static int Interval
            {
                // Read-only with no setter, so it stays 200; it is the divisor in WaitingLimit.
                get { return interval; }
            }
            public static int IndexCFAHDlg
            {
                get { return indexCFAHDlg; }
                set { indexCFAHDlg = value; }
            }
            public static int IndexERHDlg
            {
                get { return indexERHDlg; }
                set { indexERHDlg = value; }
            }
            public static bool IsPerformanceOnTop
            {
                get { return isPerformanceOnTop; }
                set { isPerformanceOnTop = value; }
            }
            public static int Transparency
            {
                get { return transparency; }
                set { transparency = value; }
            }
            public static double WaitingLimit
            {
                // The setter takes seconds, but the getter returns how many Interval periods fit
                // into them: with the defaults, 120 * 1000 / 200 = 600. Reading right after
                // setting 30 gives 150, not 30.
                get { return waitingLimit * 1000 / Interval; }
                set { waitingLimit = value; }
            }
            public const float slogVersionNumber2008 = 1.0f;
            public const float slogVersionNumber2009 = 1.5f;
            public const float slogVersionNumber2010 = 2.0f;
            public const float slogVersionNumber2012 = 2.1f;

            #region FIELDS

            /// <summary>
            /// These initializers stay in effect when the constructor cannot read a setting, and
            /// they are the values the constructor's flag tests leave alone.
            /// </summary>
            private static bool isOnTop = false;
            private static bool isStay = false;
            private static bool isDisappear = true;
            private static int second = 7;
            private static bool isConnecting = true;
            private static int interval = 200;
            private static double waitingLimit = 120; // s
            private static int indexCFAHDlg = 2;
            private static int indexERHDlg = 2;
            private static bool isPerformanceOnTop = false;
            private static int transparency = 30;

            #endregion
        }

        /// <summary>
        /// 定义了可以为Central File Access History页面的通知修改的信息变量
        /// </summary>
        public struct CentralFileAccess
        {
            public static bool IsShowSTCComplete
            {
                get { return isShowSTCComplete; }
                set { isShowSTCComplete = value; }
            }
            public static bool IsShowSTCFail
            {
                get { return isShowSTCFail; }
                set { isShowSTCFail = value; }
            }
            public static bool IsShowRLComplete
            {
                get { return isShowRLComplete; }
                set { isShowRLComplete = value; }
            }
            public static bool IsShowRLFail
            {
                get { return isShowRLFail; }
                set { isShowRLFail = value; }
            }
            public static bool IsShowOutDate
            {
                get { return isShowOutDate; }
                set { isShowOutDate = value; }
            }

            #region FIELDS

            /// <summary>
            /// Only STC completion is shown by default; the constructor clears it on a stored 0 and
            /// sets each of the other four on a stored 1.
            /// </summary>
            private static bool isShowSTCComplete = true;
            private static bool isShowSTCFail = false;
            private static bool isShowRLComplete = false;
            private static bool isShowRLFail = false;
            private static bool isShowOutDate = false;

            #endregion
        }

        /// <summary>
        /// 定义了可以为Editing Requests页面的通知修改的信息变量
        /// </summary>
        public struct EditingRequests
        {
            public static bool IsShowGetRequest
            {
                get { return isShowGetRequest; }
                set { isShowGetRequest = value; }
            }
            public static bool IsShowGrantDeny
            {
                get { return isShowGrantDeny; }
                set { isShowGrantDeny = value; }
            }

            #region FIELDS

            /// <summary>
            /// Both start shown; the constructor only clears them, and only when the stored value
            /// is 0.
            /// </summary>
            private static bool isShowGetRequest = true;
            private static bool isShowGrantDeny = true;

            #endregion
        }

        /// <summary>
        /// 定义了可以为Notifications页面的通知修改的信息变量
        /// </summary>
        public struct Notifications
        {
            public static bool IsShowGetNotification
            {
                get { return isShowGetNotification; }
                set { isShowGetNotification = value; }
            }
            public static bool IsShowResolved
            {
                get { return isShowResolved; }
                set { isShowResolved = value; }
            }

            #region FIELDS

            /// <summary>
            /// Incoming notifications start shown and resolved situations hidden, matching the 0
            /// and 1 tests in the constructor.
            /// </summary>
            private static bool isShowGetNotification = true;
            private static bool isShowResolved = false;

            #endregion
        }
    }

    /// <summary>
    /// 用于保存Performance Monitor和Distributed Status Monitor的公共状态
    /// </summary>
    public class CommonSetting
    {
        /// <summary>
        /// 是否第一次激活程序
        /// </summary>
        public static bool IsFirstActived
        {
            get { return m_isFirstActived; }
            set { m_isFirstActived = value; }
        }

        /// <summary>
        /// 程序是否被激活
        /// </summary>
        public static bool IsAppActived
        {
            get { return m_isAppActived; }
            set { m_isAppActived = value; }
        }

        /// <summary>
        /// 是否含有TabPage
        /// </summary>
        public static bool HasTabPage
        {
            get { return m_hasTabPage; }
            set { m_hasTabPage = value; }
        }

        /// <summary>
        /// 是否Tab Page有变化
        /// </summary>
        public static bool IsTagpageChanged
        {
            get { return m_isTagpageChanged; }
            set { m_isTagpageChanged = value; }
        }

        /// <summary>
        /// 获取或设置Windows系统的DPI数值
        /// </summary>
        public static float DPINumber
        {
            get { return m_dpiNumber; }
            // Single.MinValue marks "not set", so assigning it is ignored. Any other value also
            // recomputes the scale factor against the 96 DPI baseline; for example, 144 gives 144
            // / 96 = 1.5.
            set
            {
                if (Single.MinValue != value)
                {
                    m_dpiNumber = value;
                    m_dpiConvertModulus = m_dpiNumber / 96F;
                }
            }
        }

        /// <summary>
        /// 将传入的长度数值转换为按照当前操作系统DPI设置的结果
        /// </summary>
        public static float ConvertToDpiLength(float number)
        {
            // Until DPINumber has been assigned, the factor is still the sentinel and lengths pass
            // through unchanged; afterwards ConvertToDpiLength(10) at 144 DPI returns 15.
            if (Single.MinValue == m_dpiConvertModulus)
            {
                return number;
            }
            else
            {
                return (number * m_dpiConvertModulus);
            }
        }

        /// <summary>
        /// These start as first activation, with the application inactive and no tab pages or tab
        /// changes; this class only stores them for other code.
        /// </summary>
        private static bool m_isFirstActived = true;
        private static bool m_isAppActived = false;
        private static bool m_hasTabPage = false;
        private static bool m_isTagpageChanged = false;
        /// <summary>
        /// Both start at Single.MinValue as the not-set sentinel, so DPINumber returns it until a
        /// real value is assigned.
        /// </summary>
        private static float m_dpiNumber = Single.MinValue;
        private static float m_dpiConvertModulus = Single.MinValue;
    }
}
