/*
 * Builds one monitoring record from a Slog line and keeps it current. The string constructor
 * matches the line's content against a set of patterns to pick an action (open, local open, STC,
 * RL or other) and a status. It also sets the percent and end time from the start or end tag.
 * UpdateFromList then merges the new record into the earlier, still-running entry with the same
 * UId: it carries over that entry's ID, start time, counters and flags, and puts this record in
 * its place. When no such entry exists, it may hand out a fresh ID. RefreshProgress later reads
 * the progress file named by a Progress line to recompute the percent and an estimate of the time
 * left.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ShareMonitor.Files;
using ShareMonitor.Properties;

namespace ShareMonitor.Data
{
    public class CentralAccess : SlogRecord
    {
        /// <summary>
        /// Stays 0 until UpdateFromList assigns one or carries one over. Entries whose ID is 0 are
        /// skipped when UpdateFromList searches for a record to merge into.
        /// </summary>
        private long m_id;
        private int m_percent;
        private int m_reloadNum;
        private int m_updateNum;
        private int m_low;
        /// <summary>
        /// Starts at 1, which UpdateFromList treats as "not set" when merging, just as it treats 0
        /// for m_low.
        /// </summary>
        private int m_high = 1;
        private int m_remain;
        private bool m_hasSaveLocal;
        private bool m_hasStcPair;
        private bool m_hasAlert;
        private bool m_hasSave;
        private RecordStatus m_recordStatus;
        private CAAction m_action;
        private CAStatus m_status;
        private CAStatus m_preStatus;
        /// <summary>
        /// MaxValue means no stage has been seen yet. UpdateFromList only takes the earlier entry's
        /// stage time while this is still MaxValue.
        /// </summary>
        private DateTime m_stageTime = DateTime.MaxValue;
        /// <summary>
        /// -2 means no RL state has been seen, -1 an RL Read or DP step, and 0 an RL:Peek that
        /// ended. UpdateFromList compares these values to decide which one to keep.
        /// </summary>
        private int m_rlStay = -2;
        /// <summary>
        /// Stays MaxValue until an end tag, an error or a cancel sets it from the record time.
        /// </summary>
        private DateTime m_endDateTime = DateTime.MaxValue;
        private string m_userName = string.Empty;
        private string m_progressPath = string.Empty;

        public CentralAccess()
        {

        }

        public CentralAccess(string input) : base(input)
        {
            string openCentralPattern = @"(?<open>Open:Central)";
            // The "open" group needs two spaces after Open:Local, as on a start line. The "end"
            // group matches Open:Local only when it closes the content.
            string openLocalPattern = @"((?<open>Open:Local)  |(?<end>Open:Local\z))";
            // Matches STC, optionally followed by one of :RL (with a trailing :Read or :DP),
            // :Save, :STL or :pair plus their text. The named groups tell the branches below which
            // one was seen.
            string stcPattern = @"(?<st>STC)((?<rel>:RL)(?<rels>(:Read\z)|(:DP\z))*|(?<sav>:Save)(?<savs>.+)*|(?<sal>:STL)(?<sals>.+)*|(?<pair>:pair)(?<pairs>.+)*){0,1}";
            string reloadPattern = @"(?<rl>RL)((?<peek>:Peek)|(?<rls>(:Read\z)|(:DP\z)))*";
            // Captures the lo and hi numbers and the quoted progress file path from a Progress
            // line.
            string lowHighPattern = @".+:Progress  lo=(?<low>\d+) hi=(?<high>\d+) ""(?<path>.+)""";
            // The type group takes the text inside the quotes after Error, or a lone quote
            // character when the quotes are empty.
            string errorPattern = @"Error  ""(?<type>[^""]+|"")";
            // The alternation splits at the bar: either any text ending in UserCancel, or gaveUp
            // anywhere.
            string cancelPattern = @".+UserCancel|gaveUp";

            Regex openCentralRegex = new Regex(openCentralPattern);
            Regex openLocalRegex = new Regex(openLocalPattern);
            Regex stcRegex = new Regex(stcPattern);
            Regex reloadRegex = new Regex(reloadPattern);
            Regex lowHighRegex = new Regex(lowHighPattern);
            Regex errorRegex = new Regex(errorPattern);
            Regex cancelRegex = new Regex(cancelPattern);

            // Tag represents a start, or end of a reported event;  see Slog class.
            if (Tag == StartTag)
                m_percent = 0;
            else if (Tag == EndTag)
            {
                m_percent = 100;
                m_endDateTime = Time;
            }

            m_action = CAAction.Unknown;

            // A Progress line carries the file path and the lo/hi bounds that RefreshProgress
            // later hands to ProgressFile.
            if (lowHighRegex.Match(Content).Success)
            {
                m_action = CAAction.Other;
                m_progressPath = lowHighRegex.Match(Content).Groups["path"].Value;
                m_low = Convert.ToInt32(lowHighRegex.Match(Content).Groups["low"].Value, Utility.CultureForNumber);
                m_high = Convert.ToInt32(lowHighRegex.Match(Content).Groups["high"].Value, Utility.CultureForNumber);
            }               

            // The branches are tried in order and only the first matching pattern applies. So
            // Open:Central beats Open:Local, and STC beats RL even though STC:RL also contains RL.
            if (openCentralRegex.Match(Content).Success)
            {
                MatchCollection matches = openCentralRegex.Matches(Content);
                foreach (Match m in matches)
                {
                    if (string.Empty != m.Groups["open"].Value)
                    {
                        // The percent is 100 only on an end tag, so an end-tagged open is Completed and
                        // a start-tagged one is OpeningFile.
                        m_status = m_percent > 0 ? CAStatus.Completed : CAStatus.OpeningFile;
                        m_action = CAAction.Open;
                        m_stageTime = DateTime.Now;
                        break;
                    }
                    else
                        m_action = CAAction.Unknown;
                }
            }
            else if (openLocalRegex.Match(Content).Success)
            {
                MatchCollection matches = openLocalRegex.Matches(Content);

                foreach (Match m in matches)
                {
                    // A start-line match (two spaces) stops the loop. An end match sets Completed
                    // but lets the loop go on.
                    if (string.Empty != m.Groups["open"].Value)
                    {
                        m_status = CAStatus.OpeningFile;
                        m_action = CAAction.OpenLocal;
                        m_stageTime = DateTime.Now;
                        break;
                    }
                    else if (string.Empty != m.Groups["end"].Value)
                    {
                        m_status = CAStatus.Completed;
                        m_action = CAAction.OpenLocal;
                        m_stageTime = DateTime.Now;
                    }
                    else
                        m_action = CAAction.Unknown;
                }
            }
            else if (stcRegex.Match(Content).Success)
            {
                MatchCollection matches = stcRegex.Matches(Content);
                m_action = CAAction.STC;

                // Matches are walked from last to first. The :RL case stops at once, but Save, STL
                // and pair keep going, so an earlier match in the content can overwrite the status
                // they set.
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    Match m = matches[i];
                    if (string.Empty != m.Groups["rels"].Value)
                    {
                        // :Read maps to Updating and :DP maps to ReloadingLatest.
                        m_status = m.Groups["rels"].Value.Contains("Read") ? CAStatus.Updating : CAStatus.ReloadingLatest;
                        m_stageTime = DateTime.Now;
                        break;
                    }
                    else if (string.Empty != m.Groups["sav"].Value)
                    {
                        m_status = CAStatus.SavingFile;
                        m_stageTime = DateTime.Now;
                        m_hasSave = true;
                    }
                    else if (string.Empty != m.Groups["sal"].Value)
                    {
                        m_status = CAStatus.SavingLocal;
                        m_stageTime = DateTime.Now;
                        m_hasSaveLocal = true;
                    }
                    else if (string.Empty != m.Groups["pair"].Value)
                    {
                        // "pairC" anywhere in the content gives PairCentral; otherwise the status
                        // is Updating.
                        m_status = Content.Contains("pairC") ? CAStatus.PairCentral : CAStatus.Updating;
                        m_stageTime = DateTime.Now;
                        m_hasStcPair = true;
                    }
                    else if ("STC" == Content)
                    {
                        // A bare STC is Completed on an end tag. On a start tag the status stays
                        // at the enum default, which UpdateFromList replaces with the earlier
                        // entry's status.
                        m_status = m_percent > 0 ? CAStatus.Completed : default(CAStatus);
                    }
                    else
                        m_action = CAAction.Unknown;
                }
            }
            else if (reloadRegex.Match(Content).Success)
            {
                MatchCollection matches = reloadRegex.Matches(Content);

                // Same backward walk as for STC, but every case here stops at the first match it
                // handles.
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    Match m = matches[i];
                    m_action = CAAction.RL;
                    if (string.Empty != m.Groups["rls"].Value)
                    {
                        m_rlStay = -1;
                        m_status = m.Groups["rls"].Value.Contains("Read") ? CAStatus.Updating : CAStatus.ReloadingLatest;
                        m_stageTime = DateTime.Now;
                        break;
                    }
                    else if (string.Empty != m.Groups["peek"].Value && EndTag == Tag)
                    {
                        // RL:Peek only counts on an end tag, where it marks the stay as 0. A
                        // start-tagged RL:Peek falls through to Unknown.
                        m_rlStay = 0;
                        break;
                    }
                    else if ("RL" == Content)
                    {
                        // A bare RL is Completed only on an end tag. On a start tag the status is
                        // left at its default.
                        if (100 != m_percent)
                            break;
                        m_status = CAStatus.Completed;
                        break;
                    }
                    else
                        m_action = CAAction.Unknown;
                }
            }
            else
                m_action = CAAction.Unknown;

            // Runs again so that a Progress line ends up with action Other, even if a branch above
            // chose another action.
            if (lowHighRegex.Match(Content).Success)
            {
                m_action = CAAction.Other;
                m_progressPath = lowHighRegex.Match(Content).Groups["path"].Value;
                m_low = Convert.ToInt32(lowHighRegex.Match(Content).Groups["low"].Value, Utility.CultureForNumber);
                m_high = Convert.ToInt32(lowHighRegex.Match(Content).Groups["high"].Value, Utility.CultureForNumber);
            }

            // Errors and cancels override the branches above: the percent goes back to 0, the end
            // time is set, and the action is re-derived from the content text.
            if (errorRegex.Match(Content).Success || cancelRegex.Match(Content).Success)
            {
                m_percent = 0;
                m_endDateTime = Time;
                // set action
                if (Content.Contains("STC:"))
                    m_action = CAAction.STC;
                else if (Content.Contains("RL:"))
                    m_action = CAAction.RL;
                else if (Content.Contains("Open:Local"))
                    m_action = CAAction.OpenLocal;
                else if (Content.Contains("Open:"))
                    m_action = CAAction.Open;

                if (cancelRegex.Match(Content).Success)
                    m_status = CAStatus.Cancelled;
                else
                {
                    m_status = CAStatus.Failed;
                    // For a failure, the content is replaced by the quoted error type.
                    Content = errorRegex.Match(Content).Groups["type"].Value;
                }
            }

            // Checked last, so a busy line turns any earlier result, even Failed or Cancelled,
            // into Waiting with action Other.
            if (Content.Contains("busy"))
            {
                m_status = CAStatus.Waiting;
                m_action = CAAction.Other;
            }

            m_recordStatus = RecordStatus.New;
        }

        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public int Percent
        {
            get { return m_percent; }
            set { m_percent = value; }
        }

        public int ReloadNumber
        {
            get { return m_reloadNum; }
            set { m_reloadNum = value; }
        }

        public int UpdateNumber
        {
            get { return m_updateNum; }
            set { m_updateNum = value; }
        }

        public DateTime StartDateTime
        {
            get { return Time; }
        }

        public DateTime EndDateTime
        {
            get { return m_endDateTime; }
            set { m_endDateTime = value; }
        }

        public RecordStatus RecordStatus
        {
            get { return m_recordStatus; }
            set { m_recordStatus = value; }
        }

        public CAAction Action
        {
            get { return m_action; }
            set { m_action = value; }
        }

        public CAStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public CAStatus PreStatus
        {
            get { return m_preStatus; }
            set { m_preStatus = value; }
        }

        public string UserName
        {
            get
            {
                // Null only when set to null. An unset name is the empty string and is returned as
                // it is.
                if (m_userName == null)
                    return "Default User Name";
                return m_userName;
            }
            set { m_userName = value; }
        }

        public string StringDateTime
        {
            // Appends the milliseconds, which the default DateTime text leaves out.
            get { return Time.ToString() + ":" + Time.Millisecond.ToString(); }
        }

        public string ProgressPath
        {
            get { return m_progressPath; }
            set { m_progressPath = value; }
        }

        public int LowLimit
        {
            get { return m_low; }
            set { m_low = value; }
        }

        public int HighLimit
        {
            get { return m_high; }
            set { m_high = value; }
        }

        public int RemainInterval
        {
            get { return m_remain; }
            set { m_remain = value; }
        }

        public bool HasSaveLocal
        {
            get { return m_hasSaveLocal; }
            set { m_hasSaveLocal = value; }
        }

        public bool HasSTCPair
        {
            get { return m_hasStcPair; }
            set { m_hasStcPair = value; }
        }

        public bool HasAlert
        {
            get { return m_hasAlert; }
            set { m_hasAlert = value; }
        }

        public int RLStayInterval
        {
            get { return m_rlStay; }
            set { m_rlStay = value; }
        }

        public bool HasSave
        {
            get { return m_hasSave; }
            set { m_hasSave = value; }
        }

        public DateTime StageTime
        {
            get { return m_stageTime; }
            set { m_stageTime = value; }
        }

        public bool UpdateFromList(List<CentralAccess> list, bool isReading)
        {
            // Merges this freshly parsed record into the first entry in list that has the same
            // UId, is still running (not Cancelled, Completed or Failed) and has an ID. It then
            // puts this object in that entry's place and returns true.
            CentralAccess thisUid = this;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].UId == thisUid.UId && CAStatus.Cancelled != list[i].Status && CAStatus.Completed != list[i].Status && CAStatus.Failed != list[i].Status && list[i].ID != 0)
                {
                    // Taking the entry's Time keeps the time of the first line, which
                    // StartDateTime returns.
                    thisUid.Time = list[i].Time; thisUid.ID = list[i].ID;
                    thisUid.RecordStatus = RecordStatus.Update;
                    thisUid.ReloadNumber = list[i].ReloadNumber;
                    thisUid.UpdateNumber = list[i].UpdateNumber;
                    thisUid.UserName = list[i].UserName;
                    if (DateTime.MaxValue == thisUid.StageTime)
                        thisUid.StageTime = list[i].StageTime;
                    // The flags are ORed, so a Save, STL, pair or alert seen on any line stays
                    // set.
                    thisUid.HasSaveLocal = list[i].HasSaveLocal || thisUid.HasSaveLocal;
                    thisUid.HasSTCPair = list[i].HasSTCPair || thisUid.HasSTCPair;
                    thisUid.HasAlert = list[i].HasAlert || thisUid.HasAlert;
                    thisUid.HasSave = list[i].HasSave || thisUid.HasSave;
                    // Here an empty path, a low of 0 and a high of 1 mean "unset", so the entry's
                    // values win unless they are still at those defaults.
                    thisUid.ProgressPath = string.Empty == list[i].ProgressPath ? thisUid.ProgressPath : list[i].ProgressPath;
                    thisUid.LowLimit = 0 == list[i].LowLimit ? thisUid.LowLimit : list[i].LowLimit;
                    thisUid.HighLimit = 1 == list[i].HighLimit ? thisUid.HighLimit : list[i].HighLimit;
                    // Progress and busy lines parse as Other, so they inherit the entry's action.
                    thisUid.Action = CAAction.Other == thisUid.Action ? list[i].Action : thisUid.Action;

                    // Counts each reload or update step once, on its start line.
                    if (StartTag == Tag)
                    {
                        if (CAStatus.ReloadingLatest == thisUid.Status)
                            thisUid.ReloadNumber++;
                        else if (CAStatus.Updating == thisUid.Status)
                            thisUid.UpdateNumber++;
                    }

                    // if Slog shows STC Completed but there is no Save, translate Status to Failed.
                    if (CAStatus.Completed == thisUid.Status && CAAction.STC == m_action && !thisUid.HasSave)
                    {
                        thisUid.Status = CAStatus.Failed;
                        Content = "unknown reason.";
                    }

                    // A failure whose reason is exactly "unknown reason." turns back into
                    // Completed once a Save is known.
                    if (CAStatus.Failed == thisUid.Status && thisUid.HasSave && string.Compare("unknown reason.", thisUid.Content) == 0)
                    {
                        thisUid.Status = CAStatus.Completed;
                    }

                    //if thisUid.status != list[i].status and both are valid statuses, then record pre status of thisUid has new status of list[i].
                    if (default(CAStatus) == thisUid.Status)
                        thisUid.Status = list[i].Status;
                    else if (thisUid.Status != list[i].Status && default(CAStatus) != list[i].Status)
                        thisUid.PreStatus = list[i].Status;
                    else
                        thisUid.PreStatus = list[i].PreStatus;

                    // While reading or on RL:Peek, the entry's stay value replaces this one,
                    // except when this is 0 and the entry is -2, or this is -1 and the entry is 0.
                    // For example, this 0 with entry -2 keeps 0.
                    if (isReading || "RL:Peek" == Content)
                    {
                        if (string.Empty != list[i].ProgressPath)
                        {
                            thisUid.ProgressPath = list[i].ProgressPath;
                            thisUid.LowLimit = list[i].LowLimit;
                            thisUid.HighLimit = list[i].HighLimit;
                        }

                        if ((thisUid.RLStayInterval != 0 || -2 != list[i].RLStayInterval) && (-1 != thisUid.RLStayInterval || 0 != list[i].RLStayInterval))
                            thisUid.RLStayInterval = list[i].RLStayInterval;
                    }
                    else
                    {
                        // Otherwise the entry's value is taken, except when it is -2 and this is 0
                        // or more, or it is 0 or more and this is -1.
                        if ((-2 != list[i].RLStayInterval || 0 > thisUid.RLStayInterval) && (0 > list[i].RLStayInterval || -1 != thisUid.RLStayInterval))
                            thisUid.RLStayInterval = list[i].RLStayInterval;
                    }
                    // This record replaces the entry, so the list now holds the merged object and
                    // the older one drops out.
                    list[i] = thisUid;
                    if (CAStatus.Waiting == list[i].Status)
                        list[i].Percent = 100;
                    return true;
                }
            }

            // Only a start-tagged Open:Central, RL or STC line, or any line containing Open:Local
            // followed by two spaces, gets a new ID. Every other unmatched record keeps ID 0.
            if (StartTag == thisUid.Tag && ("Open:Central" == thisUid.Content || "RL" == thisUid.Content || "STC" == thisUid.Content) || thisUid.Content.Contains("Open:Local  "))
            {
                thisUid.ID = Utility.GetNewID();
            }
            return false;
        }

        public override Int32 GetHashCode()
        {
            return ID.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            CentralAccess access = obj as CentralAccess;
            // Records are equal by ID alone, and the hash comes from the ID too.
            return null != access && access.ID == ID;
        }

        /// <summary>
        /// Returns true when value transfer has changed.
        /// </summary>
        public bool RefreshProgress()
        {
            bool isPercentChange = false; 

            //Currently transferring file.
            if (File.Exists(m_progressPath))
            {
                // Time since the current stage began, used to extrapolate the time left.
                TimeSpan span = DateTime.Now - m_stageTime;
                ProgressFile progressFile = new ProgressFile(m_progressPath, m_low, m_high);
                progressFile.ReadFile(CancellationToken.None);

                if (m_percent != progressFile.Progress)
                    isPercentChange = true;

                m_percent = progressFile.Progress;

                if (0 >= m_percent)
                    m_remain = 0;
                else
                {
                    // Scales the elapsed time by the share still undone, then divides by the
                    // configured interval. For example, 25 percent after 30000 ms gives
                    // 75*30000/25 = 90000, and an interval of 1000 gives 90.
                    m_remain = (int)((double)((100 - m_percent) * span.TotalMilliseconds) / (double)m_percent);
                    m_remain /= ShareOptions.General.Interval;
                }
            }
            else if (string.Empty == m_progressPath)
            {
                m_percent = 0;
                m_remain = 0;
            }
            else
                m_remain = 0;

            return isPercentChange;
        }

        public static CentralAccess Copy(CentralAccess access)
        {
            // Fills a new record with the base UId, Time and Content and with each field of this
            // class. The name passes through the UserName getter, so a null becomes "Default User
            // Name".
            CentralAccess copiedAccess = new CentralAccess();

            copiedAccess.UId = access.UId;
            copiedAccess.Time = access.Time;
            copiedAccess.Content = access.Content;
            copiedAccess.ID = access.ID;
            copiedAccess.Percent = access.Percent;
            copiedAccess.ReloadNumber = access.ReloadNumber;
            copiedAccess.UpdateNumber = access.UpdateNumber;
            copiedAccess.LowLimit = access.LowLimit;
            copiedAccess.HighLimit = access.HighLimit;
            copiedAccess.StageTime = access.StageTime;
            copiedAccess.RemainInterval = access.RemainInterval;
            copiedAccess.RLStayInterval = access.RLStayInterval;
            copiedAccess.HasSaveLocal = access.HasSaveLocal;
            copiedAccess.HasSTCPair = access.HasSTCPair;
            copiedAccess.HasAlert = access.HasAlert;
            copiedAccess.HasSave = access.HasSave;
            copiedAccess.EndDateTime = access.EndDateTime;
            copiedAccess.RecordStatus = access.RecordStatus;
            copiedAccess.Action = access.Action;
            copiedAccess.Status = access.Status;
            copiedAccess.PreStatus = access.PreStatus;
            copiedAccess.UserName = access.UserName;
            copiedAccess.ProgressPath = access.ProgressPath;

            return copiedAccess;
        }
    }
}
