/*
 * Static helpers for the monitor's display. They supply fixed colors and a process-wide ID
 * counter. They turn a central-access record's action and status into localized step names, stage
 * values and remaining-time text, and format dates and time spans. Alert types, failure text and
 * row states are mapped to balloon types, messages and grid cell colors. Date and time formatting
 * uses patterns cached from the current culture, so SetDatePattern must run before
 * GetDateTimeString or GetTimeString.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ShareMonitor.Data;
using System.Collections.Generic;
using ShareMonitor.UI;

namespace ShareMonitor
{
    #region Class Utility
    public class Utility
    {
        internal const string MajorReleaseVersion = "2027";
        internal const string WSMSubKey = "Worksharing Monitor for Autodesk Revit 2027";

        #region Newly Added Member
        /// <summary>
        /// Last ID handed out. GetNewID increments it before returning, so the first ID is 1.
        /// </summary>
        private static long m_id = 0;
        private static Color m_colorLightBlue = Color.FromArgb(171, 198, 249);
        private static Color m_colorHeadBlue = Color.FromArgb(31, 151, 231);
        private static Color m_colorDarkBlue = Color.FromArgb(0, 0, 180);
        private static Color m_colorLightGrey = Color.FromArgb(224, 224, 224);
        private static Color m_colorCentralYellow = Color.FromArgb(255, 255, 128);
        /// <summary>
        /// Filled by SetDatePattern. Until then both are null, and DateTime.ToString with a null
        /// format falls back to the general format.
        /// </summary>
        private static string shortDatePatternWithoutYear = null;
        private static string shortTimePatternWithoutSecond = null;
        /// <summary>
        /// Fixed US English culture. CultureForNumber exposes its number format so numbers use the
        /// same separators whatever the user's culture.
        /// </summary>
        private static CultureInfo s_culture = new CultureInfo("en-US");

        public static Color ColorLightBlue
        {
            get { return m_colorLightBlue; }
            
        }

        public static Color ColorHeadBlue
        {
            get { return m_colorHeadBlue; }  
        }

        public static Color ColorDarkBlue
        {
            get { return m_colorDarkBlue; }   
        }

        public static Color ColorLightGrey
        {
            get { return m_colorLightGrey; }
        }

        public static Color ColorCentralYellow
        {
            get { return m_colorCentralYellow; }
        }

        public static NumberFormatInfo CultureForNumber
        {
            get
            {
                return s_culture.NumberFormat;
            }
        }
        #endregion

        #region Public Methods
        public static long GetNewID()
        {
            m_id++;
            return m_id;
        }

        /// <summary>
        /// Takes the last eight characters of a new GUID's hyphenated text, which are lowercase hex
        /// digits. Such a short tag has only 2^32 possible values, so uniqueness is not guaranteed.
        /// </summary>
        public static string GetNewUid()
        {
            Guid uid = Guid.NewGuid();
            string uidStr = uid.ToString();
            string value = uidStr.Substring(uidStr.Length - 8, 8);
            return value;
        }

        /// <summary>
        /// Completed, Failed and Cancelled each map to their own end text. Any other status,
        /// running or unknown, returns the not-finished text.
        /// </summary>
        public static string GetEndStatusDescription(CentralAccess centralAccess)
        {
            string description = string.Empty;
            switch (centralAccess.Status)
            {
                case CAStatus.Completed:
                    description = Properties.Resources.Finished;
                    break;
                case CAStatus.Failed:
                    description = Properties.Resources.Failed;
                    break;
                case CAStatus.Cancelled:
                    description = Properties.Resources.AccessCancelled;
                    break;
                default:
                    return Properties.Resources.NotYetFinished;
            }
            return description;
        }

        /// <summary>
        /// While an access is Waiting, the status it had before the wait picks the stage, so a wait
        /// shows the step it interrupted. An open maps straight to OpeningCentralFile. A reload
        /// maps by action only while reloading or updating. Everything else goes through the
        /// status-only switch below.
        /// </summary>
        public static StepStageType GetStepStage(CentralAccess centralAccess)
        {
            StepStageType stepStage = StepStageType.None;
            CAStatus status = CAStatus.Unknown;
            if (CAStatus.Waiting == centralAccess.Status)
            {
                status = centralAccess.PreStatus;
            }
            else
            {
                status = centralAccess.Status;
            }

            switch (centralAccess.Action)
            {
                case CAAction.RL:
                    if (CAStatus.ReloadingLatest == status)
                    {
                        stepStage = StepStageType.ReloadingLatest;
                    }
                    else if (CAStatus.Updating == status)
                    {
                        stepStage = StepStageType.ReloadingLatestUpdate;
                    }
                    break;
                case CAAction.Open:
                    stepStage = StepStageType.OpeningCentralFile;
                    break;
                default:
                    break;
            }
            // A stage chosen from the action is returned only when it is nonzero. Otherwise the
            // status alone decides, and any status not listed gives Unknown.
            if (0 != stepStage)
            {
                return stepStage;
            }
            switch (status)
            {
                case CAStatus.ReloadingLatest:
                    stepStage = StepStageType.QueryingChanges;
                    break;
                case CAStatus.Updating:
                    stepStage = StepStageType.UpdatingLocalFile;
                    break;
                case CAStatus.SavingFile:
                    stepStage = StepStageType.SavingChangesToCentral;
                    break;
                case CAStatus.SavingLocal:
                    stepStage = StepStageType.SavingLocalFile;
                    break;
                case CAStatus.OpeningFile:
                    stepStage = StepStageType.OpeningCentralFile;
                    break;
                case CAStatus.PairLocal:
                    stepStage = StepStageType.BackUpLocal;
                    break;
                case CAStatus.PairCentral:
                    stepStage = StepStageType.BackUpCentral;
                    break;
                default:
                    stepStage = StepStageType.Unknown;
                    break;
            }
            return stepStage;
        }

        /// <summary>
        /// Returns an empty list when the step text is Blank. Otherwise the list holds three
        /// strings: the step text, "true" when waiting or an empty string, and the remaining time.
        /// </summary>
        public static List<string> GetStepAndTimeRemaining(CentralAccess centralAccess)
        {
            List<string> dataSource = new List<string>();
            string step = string.Empty;
            string waiting = string.Empty;
            switch (centralAccess.Status)
            {
                case CAStatus.ReloadingLatest:
                    step = Properties.Resources.QueryingChanges;
                    // From the second pass on, the step text is followed by a blank and the
                    // bracketed ordinal from GetOrdinalString. The first pass shows the plain
                    // text.
                    if (1 < centralAccess.ReloadNumber)
                    {
                        step = step + Properties.Resources.Blank
                            + Properties.Resources.BracketLeft
                            + GetOrdinalString(centralAccess.ReloadNumber)
                            + Properties.Resources.BracketRight;
                    }
                    break;
                case CAStatus.Updating:
                    step = Properties.Resources.UpdatingLocalFile;
                    if (1 < centralAccess.UpdateNumber)
                    {
                        step = step + Properties.Resources.Blank
                            + Properties.Resources.BracketLeft
                            + GetOrdinalString(centralAccess.UpdateNumber)
                            + Properties.Resources.BracketRight;
                    }
                    break;
                case CAStatus.SavingFile:
                    step = Properties.Resources.SavingChangesToCentral;
                    break;
                case CAStatus.SavingLocal:
                    step = Properties.Resources.SavingLocalFile;
                    break;
                case CAStatus.PairLocal:
                    step = Properties.Resources.STCpairBackingUpLocal;
                    break;
                case CAStatus.PairCentral:
                    step = Properties.Resources.STCpairBackingUpCentral;
                    break;
                case CAStatus.Waiting:
                    step = Properties.Resources.Waiting;
                    waiting = "true";
                    break;
                case CAStatus.OpeningFile:
                    step = string.Empty;
                    break;
                default:
                    step = Properties.Resources.Blank;
                    break;
            }
            if (Properties.Resources.Blank == step)
            {
                return dataSource;
            }
            dataSource.Add(step);
            dataSource.Add(waiting);
            string Remaining = string.Empty;
            // RemainInterval counts ticks of Interval milliseconds, and minute is the number of
            // ticks per minute. Example: with Interval 1000 and RemainInterval 3725, minute is 60.
            // Seconds is 3725 % 60 × 1.0 = 5 (modulo binds before the multiply). Total is 62
            // minutes, so min is 2 and hour is 1.
            int minute = 60000 / ShareOptions.General.Interval;
            int seconds = (int)(centralAccess.RemainInterval % minute * (ShareOptions.General.Interval / 1000.0));
            int total = centralAccess.RemainInterval / minute;
            int min = total % 60;
            int hour = total / 60;
            // Exactly one hour uses the singular word and more use the plural. Zero hours, minutes
            // or seconds are left out, so a remainder under one second yields an empty time
            // string.
            if (1 == hour)
            {
                Remaining = hour.ToString() + Properties.Resources.Blank + Properties.Resources.Hour + Properties.Resources.Blank;
            }
            if (1 <  hour)
            {
                Remaining = hour.ToString() + Properties.Resources.Blank + Properties.Resources.Hours + Properties.Resources.Blank;
            }
            if (0 <  min)
            {
                Remaining = Remaining + min.ToString() + Properties.Resources.Blank + Properties.Resources.Min + Properties.Resources.Blank;
            }
            if(0 < seconds)
            {
                Remaining = Remaining + seconds.ToString() + Properties.Resources.Blank + Properties.Resources.ShortSecond;
            }
            dataSource.Add(Remaining);
            return dataSource;
        }

        /// <summary>
        /// Zero or negative numbers give an empty string. The suffix follows the last digit, except
        /// that endings 11, 12 and 13 take the common suffix: 22 gets the second suffix, 112 the
        /// common one. The result is the number, the suffix, a blank and the Time resource.
        /// </summary>
        public static string GetOrdinalString(int number)
        {
            string suffix = string.Empty;
            if (0 >= number)
            {
                return string.Empty;
            }
            switch (number % 10)
            {
                case 1:
                    suffix = Properties.Resources.SuffixFirst;
                    break;
                case 2:
                    suffix = Properties.Resources.SuffixSecond;
                    break;
                case 3:
                    suffix = Properties.Resources.SuffixThird;
                    break;
                default:
                    suffix = Properties.Resources.SuffixCommon;
                    break;
            }
            if (11 == number % 100 || 12 == number % 100 || 13 ==  number % 100)
            {
                suffix = Properties.Resources.SuffixCommon;
            }
            return number.ToString() + suffix + Properties.Resources.Blank + Properties.Resources.Time;
        }

        /// <summary>
        /// isFinished picks the completed wording over the in-progress one for open, reload and
        /// save-to-central. Other and Unknown each have a single wording, and any action not listed
        /// returns an empty string.
        /// </summary>
        public static string GetActionDescription(CentralAccess centralAccess, bool isFinished)
        {
            string description = string.Empty;
            switch (centralAccess.Action)
            {
                case CAAction.Open:
                    description = isFinished ?
                        Properties.Resources.OpenCentralFile : Properties.Resources.OpeningCentralFile;
                    break;
                case CAAction.Other:
                    description = Properties.Resources.Other;
                    break;
                case CAAction.RL:
                    description = isFinished ?
                        Properties.Resources.ReloadLatest : Properties.Resources.ReloadingLatest;
                    break;
                case CAAction.STC:
                    description = isFinished ?
                        Properties.Resources.SavetoCentral : Properties.Resources.SavingtoCentral;
                    break;
                case CAAction.Unknown:
                    description = Properties.Resources.Unknown;
                    break;
                default:
                    break;
            }
            return description;
        }

        /// <summary>
        /// Puts time before date, joined by a comma and a space, using the cached patterns without
        /// year and seconds.
        /// </summary>
        public static string GetDateTimeString(DateTime dateTime)
        {
            string dateStr = dateTime.ToString(shortDatePatternWithoutYear);
            string timeStr = dateTime.ToString(shortTimePatternWithoutSecond);
            string dateTimeStr = timeStr + ", " + dateStr;
            return dateTimeStr;
        }

        public static string GetTimeString(DateTime dateTime)
        {
            string timeStr = dateTime.ToString(shortTimePatternWithoutSecond);
            return timeStr;
        }

        /// Parms:
        ///     timeSpan - very first record can't be negative, others could be negative(.Days/.Hours/.Minutes)
        public static string GetTimeSpanString(TimeSpan timeSpan)
        {
            // In a negative span every component is negative. The sign is kept on a part and
            // dropped when the next larger part is negative: -1 day -2 h -3 min -4 s prints -1, 2,
            // 3, 4 with their units. Zero days, hours or minutes are omitted, but seconds are
            // always written. Only exactly 1 day uses the singular, and hours always use the
            // plural word.
            string timeVal = string.Empty;
            if (0 != timeSpan.Days)
            {
                string day = 1 == timeSpan.Days ? Properties.Resources.Day : Properties.Resources.Days;
                timeVal = timeSpan.Days + Properties.Resources.Blank + day + Properties.Resources.Blank;
            }
            if (0 != timeSpan.Hours)
            {
                int hours = 0 > timeSpan.Days ? -1 * timeSpan.Hours : timeSpan.Hours;
                timeVal = timeVal + hours + Properties.Resources.Blank + Properties.Resources.Hours + Properties.Resources.Blank;
            }
            if (0 != timeSpan.Minutes)
            {
                int min = 0 > timeSpan.Hours ? -1 * timeSpan.Minutes : timeSpan.Minutes;
                timeVal = timeVal + min + Properties.Resources.Blank + Properties.Resources.Min + Properties.Resources.Blank;
            }
            int seconds = 0 > timeSpan.Minutes ? -1 * timeSpan.Seconds : timeSpan.Seconds;
            timeVal = timeVal + seconds + Properties.Resources.Blank + Properties.Resources.ShortSecond;
            return timeVal;
        }

        /// <summary>
        /// Derives the cached patterns by deleting year and second specifiers with an adjoining
        /// separator. For "M/d/yyyy" with "/", removing "/y" leaves "M/dyyy", and removing the
        /// remaining "y" gives "M/d". Likewise "h:mm:ss tt" with ":" becomes "h:mm tt". It must be
        /// called again for a culture change to take effect.
        /// </summary>
        public static void SetDatePattern()
        {
            string tempDatePattern = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
            string separator = DateTimeFormatInfo.CurrentInfo.DateSeparator;
            shortDatePatternWithoutYear = tempDatePattern.Replace(separator + "y", string.Empty);
            shortDatePatternWithoutYear = shortDatePatternWithoutYear.Replace("y" + separator, string.Empty);
            shortDatePatternWithoutYear = shortDatePatternWithoutYear.Replace("y", string.Empty);

            string tempTimePattern = DateTimeFormatInfo.CurrentInfo.LongTimePattern;
            separator = DateTimeFormatInfo.CurrentInfo.TimeSeparator;
            shortTimePatternWithoutSecond = tempTimePattern.Replace(separator + "s", string.Empty);
            shortTimePatternWithoutSecond = shortTimePatternWithoutSecond.Replace("s", string.Empty);

        }

        /// <summary>
        /// Changes the passed style in place and returns that same object. Grey text wins over the
        /// red used for non-local rows, and remaining rows are black. The current user's rows get
        /// their own fixed background and others are white. Selection colors copy the normal ones,
        /// so a selected row looks unchanged.
        /// </summary>
        public static DataGridViewCellStyle GetDefaultCellStyle(DataGridViewCellStyle cellStyle, bool isGrey, bool isCurrentUser, bool islocal)
        {
            if (isGrey)
            {
                cellStyle.ForeColor = Color.Gray;
                cellStyle.SelectionForeColor = Color.Gray;
            }
            else if (!islocal)
            {
                cellStyle.ForeColor = Color.Red;
                cellStyle.SelectionForeColor = Color.Red;
            }
            else
            {
                cellStyle.ForeColor = Color.Black;
                cellStyle.SelectionForeColor = Color.Black;
            }

            if (isCurrentUser)
            {
                cellStyle.BackColor = Color.FromArgb(210, 230, 250);
                cellStyle.SelectionBackColor = Color.FromArgb(210, 230, 250);
            }
            else
            {
                cellStyle.BackColor = Color.White;
                cellStyle.SelectionBackColor = Color.White;
            }
            return cellStyle;
        }

        /// <summary>
        /// Maps by matching name, except that both disconnected-network alerts collapse into one
        /// DisNetwork balloon. Any unlisted alert gives Unknown.
        /// </summary>
        public static BalloonMessageType AlertTypeToBalloonMessageType(AlertType type)
        {
            BalloonMessageType messageType = BalloonMessageType.Unknown;
            switch (type)
            {
                case AlertType.NoMonitor: messageType = BalloonMessageType.NoMonitor; break;
                case AlertType.NoFile: messageType = BalloonMessageType.NoFile; break;
                case AlertType.STCWaiting: messageType = BalloonMessageType.STCWaiting; break;
                case AlertType.Crash: messageType = BalloonMessageType.Crash; break;
                case AlertType.VMemery: messageType = BalloonMessageType.VMemery; break;
                case AlertType.PMemery: messageType = BalloonMessageType.PMemery; break;
                case AlertType.DisNetworkHasPage:
                case AlertType.DisNetworkNoPage: messageType = BalloonMessageType.DisNetwork; break;
                case AlertType.DiscSpace: messageType = BalloonMessageType.DiscSpace; break;
                case AlertType.SlowNetwork: messageType = BalloonMessageType.SlowNetwork; break;
                case AlertType.SameUser: messageType = BalloonMessageType.SameUser; break;
                case AlertType.InvalidSlogHeader: messageType = BalloonMessageType.InvalidSlogHeader; break;
                case AlertType.InvalidBuild: messageType = BalloonMessageType.InvalidBuild; break;
                default:
                    break;
            }
            return messageType;
        }

        /// <summary>
        /// Checks run in order using case-sensitive substring matches. Any of the three conflict
        /// codes wins first, then the access-denied text, then the unknown-error text including its
        /// trailing space; the last two insert the file name. Anything else gives the generic
        /// unknown reason.
        /// </summary>
        public static string GetFailureContent(string content, string fileName)
        {
            if (content.Contains("CRE_CONFLICT")
                || content.Contains("CRE_STC_WITHOUT_SAVE")
                || content.Contains("CRE_ROLLBACK"))
            {
                return Properties.Resources.CRE_CONFLICTDetail;
            }
            if (content.Contains("Access Denied"))
            {
                return string.Format(Properties.Resources.STCAccessDenyDetail, fileName);
            }
            if (content.Contains("An unknown error occurred "))
            {
                return string.Format(Properties.Resources.STCAccessUnknownDetail, fileName);
            }
            else
            {
                return Properties.Resources.Unknown + Properties.Resources.Reason;
            }
        }
        #endregion
    }
    #endregion
}
