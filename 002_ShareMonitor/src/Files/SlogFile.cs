/*
 * Parses a session log into session heads, ownership requests, central file accesses, relinquish
 * and kill records, crash alerts and the highest central version seen. ReadFile passes the stored
 * position by reference to the base reader; when that position is zero, it first adds the lines of
 * the sibling .bak file so history is parsed too. ParseStrings walks the lines once and offers
 * each to a chain of checks in fixed order: log header, session lines, request block, access
 * record, crash alert; the first check that claims a line stops the chain. Session heads sit in a
 * dictionary keyed by session ID that survives across reads, while the per-read lists and the
 * changed-heads dictionary are reset each time. Most checks look up a head or user name by that
 * ID, so a session's head must be parsed before its other lines. Request parsing is a small state
 * machine across lines, keeping the open block's ID, type, time and text in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using ShareMonitor.Data;
using System.Threading;

namespace ShareMonitor.Files
{
    class SlogFile:IOFile
    {
        /// <summary>
        /// Offset from a head's start line to the first optional line after the seven fixed head
        /// lines, that is, the line right after central.
        /// </summary>
        private const int LineOffset = 7;
        /// <summary>
        /// Highest version from any CFV access line; it only grows and is not reset by ReadFile.
        /// </summary>
        private int m_centralVersion;

        public int CentralVersion
        {
            get { return m_centralVersion; }
        }

        public List<Request> Requests
        {
            get { return m_requests; }
            set { m_requests = value; }
        }

        public List<CentralAccess> CentralAccess
        {
            get { return m_centralAccess; }
            set { m_centralAccess = value; }
        }

        public List<Alert> Alerts
        {
            get { return m_alerts; }
            set { m_alerts = value; }
        }

        /// <summary>
        /// Session ID of the request block now open; deny, grant and redirect requests inside the
        /// block use it.
        /// </summary>
        private string m_uid = string.Empty;
        private string m_backFile = string.Empty;
        private string m_requestType = string.Empty;
        private List<Request> m_requests;
        private List<CentralAccess> m_centralAccess;
        private List<Alert> m_alerts;
        /// <summary>
        /// CheckTime skips lines dated more than this many days before today.
        /// </summary>
        double MaxDisplayDay = 5;
        /// <summary>
        /// Opener of a request block: group type is the text before the colon, and num is the count
        /// after RequestMatrix.
        /// </summary>
        private string m_requestKeys = @"(?<type>.+):RequestMatrix  (?<num>\d+)";
        /// <summary>
        /// Lines of the open request block joined with newlines; ParseRequests reads this when the
        /// block closes.
        /// </summary>
        private string m_requestStr = string.Empty;
        /// <summary>
        /// Time of the open block's first line, given to every deny, grant or redirect request made
        /// inside it.
        /// </summary>
        private DateTime m_blockTime = DateTime.MinValue;
        private string m_denyRequest = SlogRecord.PatternGuid + " by (?<user>.+)";
        private string m_grantRequest = SlogRecord.PatternGuid + " ((?<full>full)|(?<part>part))-to ";
        private string m_redirectRequest = SlogRecord.PatternGuid + " redirected \"(?<user>.+)\"";
        /// <summary>
        /// Each start-tagged SuggestRelinquish, SuggestSTC or RelinquishAllMine line adds one
        /// relinquish record.
        /// </summary>
        private string m_relinquish = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space
            + SlogRecord.StartTag + "(SuggestRelinquish|SuggestSTC|RelinquishAllMine)";
        private List<RelinquishRecord> m_relinquishRecords = new List<RelinquishRecord>();
        private string m_killedrequest = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space
            + SlogRecord.PatternTag + @"Kill:RequestMatrix";
        private List<RelinquishRecord> m_killedRecords = new List<RelinquishRecord>();
        private string m_headStart = SlogRecord.StartTag + @"Session";
        private string m_headEnd = SlogRecord.PatternHex + @".+" + SlogRecord.EndTag + @"(Session|WM:Session)";
        /// <summary>
        /// Matches seven lines joined by newlines in exactly this order; CheckSessionHead builds
        /// that joined string before matching.
        /// </summary>
        private string m_head = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + @".+\n"
            + " user=\"(?<User>.+)\"\n"
            + " build=\"(?<Build>.+)\"\n"
            + " journal=\"(?<Journal>.+)\"\n"
            + @" host=(?<IP>\S+) ""(?<MachineName>.+)""\n"
            + @" server=(?<Server>.+)\n"
            + " central=\"(?<Central>.+)\"";
        private string m_localPath = @" local=\""(?<LocalPath>.+)\""";
        private string m_timer = " timer=\"(?<Timer>.+)\"";
        private string m_localTimeBias = " timebias=(?<LocalTime>.+)";
        private string m_monitor = SlogRecord.PatternHex + @".+(?<Tag>>|<)" + SlogRecord.MonitorTag + @"(?<MName>.+)";
        private string m_userChanged = SlogRecord.PatternHex + @".+\.User\s{2}\042(?<UserChanged>.+)\042";
        private string m_saveAsLocal = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space + SlogRecord.StartTag
            + @"SaveAsLocal\s+\""(?<LocalPath>.+)\""";
        private string m_saveAsLocalError = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space
            + SlogRecord.Period + @"SaveAsLocal:Error\s+\""(?<ErrorType>.+)\""";
        /// <summary>
        /// Every head parsed so far, keyed by session ID; nothing in this class clears it, so heads
        /// survive later reads.
        /// </summary>
        private Dictionary<string, SessionHead> m_headDic = new Dictionary<string, SessionHead>();
        /// <summary>
        /// Heads created or changed during the current read; ReadFile clears it, and its entries
        /// are the same objects held in m_headDic.
        /// </summary>
        private Dictionary<string, SessionHead> m_changedHeadDic = new Dictionary<string, SessionHead>();
        /// <summary>
        /// A dollar sign followed by the hex ID pattern; CheckUID uses it to find active session
        /// IDs.
        /// </summary>
        private string m_matchUID = @"\$" + SlogRecord.PatternHex;
        /// <summary>
        /// Version line: group type holds the access kind, for example CFV, and versionNum the
        /// number after central=.
        /// </summary>
        private string m_patternFileVersion = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space
            + SlogRecord.PatternTag + @"(?<type>.+)  central=(?<versionNum>\d+)(.+)*";
        private List<string> m_activeUID;
        public List<string> ActiveUID
        {
            get { return m_activeUID; }
        }
        private ArrayList m_records = new ArrayList();
        private long m_position;       
        private Regex m_slogHeader;
        /// <summary>
        /// True from a request block's opener up to its closing line; it decides whether
        /// CheckRequestRecord looks for an opener or for block content.
        /// </summary>
        private bool m_isRequestBlock;
        /// <summary>
        /// Holds the opener pattern while no block is open, and the closing-tag pattern of the open
        /// block's type otherwise.
        /// </summary>
        private Regex m_requestReg;
        private Regex m_startReg;
        /// <summary>
        /// The opener pattern allows exactly one character, the tag, before the request key. The
        /// history file is the log path with .bak appended.
        /// </summary>
        public SlogFile(string path)
            : base(path)
        {
            string start = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space + @"." + m_requestKeys;
            string header = @"Worksharing Log File, Version (?<num>\d+.\d+), copyright (?<year>\d+) Autodesk, Inc.";
            m_startReg = new Regex(start);
            m_slogHeader = new Regex(header);
            m_backFile = path + ".bak";
        }

        public ArrayList Records
        {
            get { return m_records; }
        }

        public Dictionary<string, SessionHead> SessionHeadDic
        {
            get { return m_headDic; }
        }

        public Dictionary<string, SessionHead> ChangedSessionHeadDic
        {
            get { return m_changedHeadDic; }
            set { m_changedHeadDic = value; }
        }

        public List<RelinquishRecord> RelinquishRecords
        {
            get { return m_relinquishRecords; }
        }

        public List<RelinquishRecord> KilledRecords
        {
            get { return m_killedRecords; }
        }

        /// <summary>
        /// Per-read results are reset first, so callers see only what this read produced; heads and
        /// the central version carry over. Any exception, cancellation included, makes the method
        /// return false instead of propagating.
        /// </summary>
        public override bool ReadFile(CancellationToken cancellationToken = default)
        {
            m_records.Clear();
            m_requests = new List<Request>();
            m_centralAccess = new List<CentralAccess>();
            m_alerts = new List<Alert>();
            m_changedHeadDic.Clear();
            m_activeUID = new List<string>();
            m_relinquishRecords.Clear();
            m_killedRecords.Clear();

            try
            {
                List<string> backStr = new List<string>();

                // History is read only while nothing has been read yet, so it is not parsed a
                // second time.
                if (0 == m_position)
                {
                    //--- read back history    
                    IOFile _backFile = new IOFile(m_backFile);
                    cancellationToken.ThrowIfCancellationRequested();
                    _backFile.ReadFile(cancellationToken);
                    backStr = _backFile.Strings;
                } //end of if history

                cancellationToken.ThrowIfCancellationRequested();
                if (false == this.ReadFile(ref m_position, cancellationToken))
                    return false;

                // Backup lines go first, so history is parsed before current lines and heads come
                // before the lines that use them.
                backStr.AddRange(this.Strings);
                ParseStrings(backStr);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        } //end of method ReadFile

        public bool WriteFile(ArrayList strings)
        {
            return base.WriteFile(strings, true);
        }

        private void ParseStrings(List<string> str)
        {
            if (null == str)
                return;

            // Request parsing starts each pass by looking for a block opener.
            m_requestReg = m_startReg;
            for (int i = 0; i < str.Count; ++i)
            {
                // filter out the strings which are empty or time is wrong 
                if (string.Empty == str[i] || !CheckTime(str[i]))
                    continue;

                 // Runs on every line that passes the time filter, whichever later check ends up
                 // claiming it.
                 CheckUID(str[i]);

                // After the first header match, m_slogHeader becomes null, so this check is
                // skipped from then on for this instance.
                if (null != m_slogHeader && CheckSlogHeader(str[i]))
                    continue;

                // Passed by reference because a head spans several lines; on success, i points at
                // the last line the head consumed, and the loop's ++i moves past it.
                if (CheckSessionHead(str, ref i))
                    continue;
                
                if (CheckRequestRecord(str[i]))
                    continue;

                 if (CheckAccessRecord(str[i]))
                    continue;
                CheckAlert(str[i]);
             }
        }

        /// <summary>
        /// The Id group of the first dollar-prefixed ID is added to m_activeUID once; lines
        /// containing WM: are ignored.
        /// </summary>
        private void CheckUID(string str)
        {
            Regex uid = new Regex(m_matchUID);
            if (uid.Match(str).Success && !str.Contains("WM:") && !m_activeUID.Contains(uid.Match(str).Groups["Id"].Value))
                m_activeUID.Add(uid.Match(str).Groups["Id"].Value);
        }

        /// <summary>
        /// Version lines are handled first: a CFV type raises m_centralVersion and stamps it on the
        /// session's head, and other types store the number as that head's FileVersion. For
        /// example, CFV central=12 followed by CFV central=9 leaves both m_centralVersion and the
        /// head's CentralFileVersion at 12.
        /// </summary>
        private bool CheckAccessRecord(string str)
        {
            Regex fileVersion = new Regex(m_patternFileVersion);
            Match matchVersion = fileVersion.Match(str);
            if (matchVersion.Success)
            {
                int versionNum = Convert.ToInt32(matchVersion.Groups["versionNum"].Value, Utility.CultureForNumber);
                string type = matchVersion.Groups["type"].Value;
                string uId = matchVersion.Groups["Id"].Value;

                if (type.Contains("CFV"))
                {
                    m_centralVersion = versionNum > m_centralVersion ? versionNum : m_centralVersion;
                    // A CFV line for a session with no head returns false here, without trying the
                    // CentralAccess parse, so later checks can still see it.
                    if (m_headDic.ContainsKey(uId))
                        m_headDic[uId].CentralFileVersion = m_centralVersion;
                    else
                        return false;
                }

                // A version line with an ID is claimed even when no head exists; with an empty Id
                // group it falls through to the CentralAccess parse.
                if (string.Empty != uId)
                {
                    if (m_headDic.ContainsKey(uId) && !type.Contains("CFV"))
                        m_headDic[uId].FileVersion = versionNum;
                    return true;
                }
            }

            // A line with a known access action merges into a matching entry through
            // UpdateFromList; when that returns false, the line is appended as a new entry.
            CentralAccess access = new CentralAccess(str);
            if (CAAction.Unknown != access.Action)
            {
                if (!access.UpdateFromList(m_centralAccess, true))
                   m_centralAccess.Add(access);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Outside a block, only an opener is accepted: it records the session ID, time and type
        /// and swaps m_requestReg for that type's closing pattern. Inside a block, each line is
        /// sorted as closer, deny, grant, redirect, untimed content or another timed line.
        /// </summary>
        private bool CheckRequestRecord(string str)
        {
            Regex deny = new Regex(m_denyRequest);
            Regex grant = new Regex(m_grantRequest);
            Regex redirect = new Regex(m_redirectRequest);
            Match mr;
            if (false == m_isRequestBlock)
            {
                mr = m_requestReg.Match(str.ToString());
                if (mr.Success)
                {
                    m_uid = mr.Groups["Id"].Value;
                    m_isRequestBlock = true;
                    m_blockTime = DateTime.Parse(mr.Groups["Time"].Value);
                    m_requestType = mr.Groups["type"].Value;
                    // Example: an opener whose type group is MEE makes the closing pattern the end
                    // tag followed by MEE.
                    string re = SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime + SlogRecord.Space + SlogRecord.EndTag + m_requestType;
                    m_requestReg = new Regex(re);
                    m_requestStr += str + "\n";
                    return true;
                }
                else
                    return false;
            }

            mr = m_requestReg.Match(str.ToString());
            // A line containing "<" followed by the block's type also ends the block.
            if (mr.Success || str.Contains("<" + m_requestType))
            {
                m_isRequestBlock = false;           
                m_requestReg = m_startReg;

                // Only blocks whose closing line mentions MEE or RaMSBE become requests; the
                // collected text of any other block is dropped.
                if (str.Contains("MEE") || str.Contains("RaMSBE"))
                    ParseRequests();

                m_requestStr = string.Empty;
                return true;
            }
            else if (deny.Match(str).Success)
            {
                Match mrd = deny.Match(str);
                Guid guid = new Guid(mrd.Groups["Guid"].Value);
                DateTime time = m_blockTime;
                Request request = new Request(string.Empty, GetUserName(m_uid), m_uid, guid, time, ERStatus.Denied);
                if (!request.UpdateFromList(m_requests))
                {
                    m_requests.Add(request);
                    return true;
                }
            }
            else if (grant.Match(str).Success)
            {
                Match mrg = grant.Match(str);
                Guid guid = new Guid(mrg.Groups["Guid"].Value);
                ERStatus status = ERStatus.Unknown;
                // Full and part are alternatives in the pattern, so a match sets exactly one of
                // them: FullGranted or Granted.
                if ("full" == mrg.Groups["full"].Value)
                    status = ERStatus.FullGranted;
                else if ("part" == mrg.Groups["part"].Value)
                    status = ERStatus.Granted;
                DateTime time = m_blockTime;
                Request request = new Request(string.Empty, GetUserName(m_uid), m_uid, guid, time, status);
                if (!request.UpdateFromList(m_requests))
                {
                    m_requests.Add(request);
                    return true;
                }
            }
            else if (redirect.Match(str).Success)
            {
                Match mrr = redirect.Match(str);
                Guid guid = new Guid(mrr.Groups["Guid"].Value);
                string receiver = mrr.Groups["user"].Value;
                string sender = GetUserName(m_uid);
                ERStatus status = ERStatus.Redirected;
                DateTime time = m_blockTime;
                // Unlike deny and grant, the block session's user is the sender here, and the
                // quoted user on the line is the receiver.
                Request request = new Request(sender, receiver, m_uid, guid, time, status);
                if (!request.UpdateFromList(m_requests))
                {
                    m_requests.Add(request);
                    return true;
                }
            }
            else
            {
                // Untimed lines are continuation text and are added to the block; a timed line
                // that matches nothing above is left to later checks while the block stays open.
                Regex r = new Regex(SlogRecord.PatternHex + SlogRecord.Space + SlogRecord.PatternTime);
                if (r.Match(str.ToString()).Success)
                    return false;
                else
                {
                    m_requestStr += (str + "\n");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the opener again from the block text to get the session ID, time, type and count.
        /// It then pulls each entry: a by-count with that many ID lines, an against-count with that
        /// many ID lines, and a quoted user. For example, " 1 by", one ID line, " 0 against" and a
        /// quoted name make one request for that ID, with the name as sender.
        /// </summary>
        private void ParseRequests()
        {
            DateTime time = DateTime.Now;
            string type = string.Empty;
            string uId = string.Empty;
            int num = -1;

            Match mr = m_startReg.Match(m_requestStr);
            if (mr.Success)
            {
                uId = mr.Groups["Id"].Value;
                time = DateTime.Parse(mr.Groups["Time"].Value);
                type = mr.Groups["type"].Value;
                num = Convert.ToInt32(mr.Groups["num"].Value, Utility.CultureForNumber);
            }
            else
                return;

            // A count of zero or less, or an opener that does not match, yields no requests.
            if (0 >= num)
                return;

            string str = @"( (?<by>\d+) by\n( (?<byId>[a-fA-F\d]{8}-(?:[a-fA-F\d]{4}-){3}[a-fA-F\d]{12}) \n)* (?<against>\d+) against\n"
                + @"( (?<agaId>[a-fA-F\d]{8}-(?:[a-fA-F\d]{4}-){3}[a-fA-F\d]{12}) \n)* ""(?<user>.+)""\n)";
            Regex re = new Regex(str);
            MatchCollection match = re.Matches(m_requestStr);
            Dictionary<Guid, Request> dicRequest = new Dictionary<Guid, Request>();
            foreach (Match mm in match)
            {
                int by = Convert.ToInt32(mm.Groups["by"].Value, Utility.CultureForNumber);
                int against = Convert.ToInt32(mm.Groups["against"].Value, Utility.CultureForNumber);
                string term = mm.Groups["user"].Value;
                int cap = mm.Groups["byId"].Captures.Count;
                // If a declared count differs from the ID lines captured, parsing stops at that
                // entry; requests gathered up to that point are still saved.
                if (by != cap)
                    break;

                CaptureCollection captures = mm.Groups["byId"].Captures;
                foreach(Capture c in captures)
                {
                    Guid uid = new Guid(c.Value);
                    // An ID seen again on the by side takes the later entry's user as its sender.
                    if (!dicRequest.ContainsKey(uid))
                        dicRequest.Add(uid, new Request(term, string.Empty, uId, uid, time, type));
                    else
                        dicRequest[uid].Sender = term;
                }

                cap = mm.Groups["agaId"].Captures.Count;
                if (against != cap)
                    break;
                
                CaptureCollection againsts = mm.Groups["agaId"].Captures;
                foreach(Capture c in againsts)
                {
                    Guid uid = new Guid(c.Value);
                    if (!dicRequest.ContainsKey(uid))
                        dicRequest.Add(uid, new Request(string.Empty, term, uId, uid, time, type));
                    else
                    {
                        // An ID already known gains a Pending part status for this user, and the
                        // user becomes its receiver.
                        dicRequest[uid].StatusList.Add(new PartStatus(term, ERStatus.Pending));
                        dicRequest[uid].Receiver = term;
                    }
                }
            }

            // Each collected request merges into a matching one in m_requests or is appended.
            foreach (Request r in dicRequest.Values)
            {
                if(!r.UpdateFromList(m_requests))
                    m_requests.Add(r);
            }
        }

        /// <summary>
        /// Only the upper bound is checked; callers pass indices at or after a valid line.
        /// </summary>
        private static string LineAt(List<string> str, int index)
        {
            return index < str.Count ? str[index] : string.Empty;
        }

        /// <summary>
        /// Handles every line kind that changes session state: head start, head end, monitor open
        /// or close, user change, relinquish, kill, save-as-local and its error. It returns true to
        /// claim a line. Apart from relinquish and kill, lines for an unknown session ID return
        /// false, so later checks can try them.
        /// </summary>
        private bool CheckSessionHead(List<string> str, ref int currentLine)
        {
            Regex start = new Regex(m_headStart);
            Regex end = new Regex(m_headEnd);
            Regex monitor = new Regex(m_monitor);
            Regex userChanged = new Regex(m_userChanged);
            Regex relinquish = new Regex(m_relinquish);
            Regex killed = new Regex(m_killedrequest);
            Regex saveAsLocal = new Regex(m_saveAsLocal);
            Regex saveAsLocalError = new Regex(m_saveAsLocalError);
            if (start.Match(str[currentLine]).Success)
            {
                SessionHead head = new SessionHead();

                // A session head is read as seven lines in a row (header line plus user, build,
                // journal, host, server, central); a line past the end reads as empty.
                string headStr = str[currentLine] + "\n" + LineAt(str, currentLine + 1) + "\n" + LineAt(str, currentLine + 2) + "\n" + LineAt(str, currentLine + 3)
                    + "\n" + LineAt(str, currentLine + 4) + "\n" + LineAt(str, currentLine + 5) + "\n" + LineAt(str, currentLine + 6);
                Regex r = new Regex(m_head);
                Match mr = r.Match(headStr);
                if (mr.Success)
                {
                    head.UId = mr.Groups["Id"].Value;
                    // A second head for a known ID is not parsed again; the line falls through to
                    // later checks.
                    if (m_headDic.ContainsKey(head.UId))
                        return false;

                    head.Time = DateTime.Parse(mr.Groups["Time"].Value);
                    head.UserName = mr.Groups["User"].Value;
                    head.Build = mr.Groups["Build"].Value;
                    head.Journal = mr.Groups["Journal"].Value;
                    head.IP = mr.Groups["IP"].Value;
                    head.Machine = mr.Groups["MachineName"].Value;
                    head.CentralPath = mr.Groups["Central"].Value;
                    string server = mr.Groups["Server"].Value;
                    // When the server field contains the literal ???.com and the central path
                    // holds a double backslash, the server is taken from the path. Example:
                    // \\host\share\file splits to "", "", host, share, file, so the server becomes
                    // "host" with quotes added.
                    if (server.Contains("???.com") && head.CentralPath.Contains(@"\\"))
                        head.Server ="\"" + head.CentralPath.Split('\\')[2] + "\"";
                    else
                        head.Server = server;
                        
                    string localStr = LineAt(str, currentLine + LineOffset);
                    Regex local = new Regex(m_localPath);
                    Regex timer = new Regex(m_timer);
                    Regex localBias = new Regex(m_localTimeBias);
                    // The optional local, timer and timebias lines decide how far to move on: 9
                    // lines past the head start when local is present, 8 when only the timer is.
                    if (local.Match(localStr).Success)
                    {
                        head.LocalPath = local.Match(localStr).Groups["LocalPath"].Value;
                        localStr = LineAt(str, currentLine + 8);
                        if (timer.Match(localStr).Success)
                            head.Timer = timer.Match(localStr).Groups["Timer"].Value;
                        localStr = LineAt(str, currentLine + 9);
                        if (localBias.Match(localStr).Success)
                            head.LocalTimeBias = localBias.Match(localStr).Groups["LocalTime"].Value;
                        currentLine = currentLine + 9;
                    }
                    else
                    {
                        // With no local line, the timer is looked for at the same offset. With
                        // neither, currentLine is left alone, and the fixed head lines pass
                        // through the parse loop again.
                        if (timer.Match(localStr).Success)
                        {
                            head.Timer = timer.Match(localStr).Groups["Timer"].Value;
                            localStr = LineAt(str, currentLine + 8);
                            if (localBias.Match(localStr).Success)
                                head.LocalTimeBias = localBias.Match(localStr).Groups["LocalTime"].Value;
                            currentLine = currentLine + 8;
                        }
                    }

                    head.JudgeHost();
                    // Both dictionaries get the same object, so later edits made through either
                    // one show in both.
                    m_headDic.Add(head.UId, head);
                    m_changedHeadDic.Add(head.UId, head);
                    return true;
                }
                else
                    return false;
            }
            else if (end.Match(str[currentLine]).Success)
            {
                // A session end marks the head as history, closes its monitor and records the head
                // as changed.
                string uid = end.Match(str[currentLine]).Groups["Id"].Value;
                if (m_headDic.ContainsKey(uid))
                {
                    m_headDic[uid].IsHistory = true;
                    m_headDic[uid].IsMonitorOpen = false;
                    if (m_changedHeadDic.ContainsKey(uid))
                    {
                        m_changedHeadDic[uid].IsHistory = true;
                        m_changedHeadDic[uid].IsMonitorOpen = false;
                    }
                    else
                        m_changedHeadDic.Add(uid, m_headDic[uid]);
                    return true;
                }
                else
                    return false;
            }
            else if(monitor.Match(str[currentLine]).Success)
            {
                string uId = monitor.Match(str[currentLine]).Groups["Id"].Value;
                string tag = monitor.Match(str[currentLine]).Groups["Tag"].Value;
                bool isOpen = false;
                // The monitor counts as open only when the tag is StartTag; the other tag closes
                // it.
                if (tag.Equals(SlogRecord.StartTag))
                    isOpen = true;

                if (m_headDic.ContainsKey(uId))
                {
                    // Update the exist session head
                    m_headDic[uId].IsMonitorOpen = isOpen;
                    if (m_changedHeadDic.ContainsKey(uId))
                    {
                        m_changedHeadDic[uId].IsMonitorOpen = isOpen;
                    }
                    else
                    {
                        SessionHead head = m_headDic[uId];
                        m_changedHeadDic.Add(uId, head);
                    }
                }
                else
                    return false;
                return true;
            }
            else if(userChanged.Match(str[currentLine]).Success)
            {
                string uId = userChanged.Match(str[currentLine]).Groups["Id"].Value;
                string userChange = userChanged.Match(str[currentLine]).Groups["UserChanged"].Value;
                if (m_headDic.ContainsKey(uId))
                {
                    // The previous name is kept in OldUserName before the new one replaces it.
                    m_headDic[uId].OldUserName = m_headDic[uId].UserName;
                    m_headDic[uId].UserName = userChange;
                    if (m_changedHeadDic.ContainsKey(uId))
                        m_changedHeadDic[uId].UserName = userChange;
                    else
                        m_changedHeadDic.Add(uId, m_headDic[uId]);
                    return true;
                }
                return false;
            }
            else if (relinquish.Match(str[currentLine]).Success)
            {
                string uId = relinquish.Match(str[currentLine]).Groups["Id"].Value;
                DateTime time = DateTime.Parse(relinquish.Match(str[currentLine]).Groups["Time"].Value);
                // Recorded even when the session has no head, with an empty user name.
                RelinquishRecord _r = new RelinquishRecord(GetUserName(uId), time);
                _r.UID = uId;
                m_relinquishRecords.Add(_r);
                return true;
            }
            else if (killed.Match(str[currentLine]).Success)
            {
                string uId = killed.Match(str[currentLine]).Groups["Id"].Value;
                DateTime time = DateTime.Parse(killed.Match(str[currentLine]).Groups["Time"].Value);
                RelinquishRecord _r = new RelinquishRecord(GetUserName(uId), time);
                _r.UID = uId;
                m_killedRecords.Add(_r);
                return true;
            }
            else if (saveAsLocal.Match(str[currentLine]).Success)
            {
                string uId = saveAsLocal.Match(str[currentLine]).Groups["Id"].Value;
                DateTime time = DateTime.Parse(saveAsLocal.Match(str[currentLine]).Groups["Time"].Value);
                string path = saveAsLocal.Match(str[currentLine]).Groups["LocalPath"].Value;
                if (m_headDic.ContainsKey(uId))
                {
                    // Time and LocalPath are saved in OldTime and OldLocalPath first, so a later
                    // SaveAsLocal error line can restore them.
                    m_headDic[uId].OldTime = m_headDic[uId].Time;
                    m_headDic[uId].OldLocalPath = m_headDic[uId].LocalPath;
                    m_headDic[uId].Time = time;
                    m_headDic[uId].LocalPath = path;
                    if (m_changedHeadDic.ContainsKey(uId))
                    {
                        m_changedHeadDic[uId].Time = time;
                        m_changedHeadDic[uId].LocalPath = path;
                    }
                    else
                        m_changedHeadDic.Add(uId, m_headDic[uId]);
                    return true;
                }
                return false;
            }
            else if (saveAsLocalError.Match(str[currentLine]).Success)
            {
                string uId = saveAsLocalError.Match(str[currentLine]).Groups["Id"].Value;
                if (m_headDic.ContainsKey(uId))
                {
                    // Restores the values saved by the latest SaveAsLocal line for this session.
                    m_headDic[uId].Time = m_headDic[uId].OldTime;
                    m_headDic[uId].LocalPath = m_headDic[uId].OldLocalPath;
                    if (m_changedHeadDic.ContainsKey(uId))
                    {
                        m_changedHeadDic[uId].Time = m_headDic[uId].OldTime;
                        m_changedHeadDic[uId].LocalPath = m_headDic[uId].OldLocalPath;
                    }
                    else
                        m_changedHeadDic.Add(uId, m_headDic[uId]);
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Only start-tagged lines whose content contains Crash become alerts. The crashed
        /// session's head is then closed the same way a session end closes it.
        /// </summary>
        private bool CheckAlert(string str)
        {
            Alert alert = new Alert(str);
            if (SlogRecord.StartTag == alert.Tag && alert.Content.Contains("Crash"))
            {
                alert.ID =Utility.GetNewID();
                alert.Type = AlertType.Crash;
                m_alerts.Add(alert);
                if (m_headDic.ContainsKey(alert.UId))
                {
                    m_headDic[alert.UId].IsHistory = true;
                    m_headDic[alert.UId].IsMonitorOpen = false;
                    if (m_changedHeadDic.ContainsKey(alert.UId))
                    {
                        m_changedHeadDic[alert.UId].IsHistory = true;
                        m_changedHeadDic[alert.UId].IsMonitorOpen = false;
                    }
                    else
                        m_changedHeadDic.Add(alert.UId, m_headDic[alert.UId]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when no head is known for the ID.
        /// </summary>
        private string GetUserName(string uid)
        {
            string user = string.Empty;
            if (m_headDic.ContainsKey(uid))
                user = m_headDic[uid].UserName;
            return user;
        }

        private bool CheckSlogHeader(string str)
        {
            if (m_slogHeader.Match(str).Success)
            {
                float logVersion = Convert.ToSingle(m_slogHeader.Match(str).Groups["num"].Value, Utility.CultureForNumber);
                // Any version other than 1.0, 1.5, 2.0 or 2.1 raises an InvalidSlogHeader alert.
                // Because Alert equality goes by type, an existing alert of that type is updated
                // in place rather than added twice.
                if (1.0f != logVersion && 1.5f != logVersion && 2.0f != logVersion && 2.1f != logVersion)
                {
                    Alert alert = new Alert(DateTime.UtcNow.ToString());
                    alert.Type = AlertType.InvalidSlogHeader;
                    if (!m_alerts.Contains(alert))
                        m_alerts.Add(alert);
                    else
                        m_alerts[m_alerts.IndexOf(alert)].Status = alert.Status;
                }

                m_slogHeader = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lines with no usable date or with an empty ID pass. Others pass only if their date is at
        /// most MaxDisplayDay days before today: a line dated six days back is dropped, one dated
        /// five days back is kept, and future dates give a negative span and are kept.
        /// </summary>
        private bool CheckTime(string str)
        {
            SlogRecord record = new SlogRecord(str);
            if (DateTime.MinValue == record.Time.Date || string.Empty == record.UId)
                return true; 
            TimeSpan span = DateTime.Now.Date - record.Time.Date;
            if (MaxDisplayDay < span.TotalDays)
                return false;
            return true;
        }
    }
}
