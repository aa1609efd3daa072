/*
 * Tests that write a session log the way the host writes one and then drive SharingLink or
 * RevitSharingSet refreshes until the sessions, accesses, requests and alerts the monitor reads
 * from it match. LinkOnLog builds a temp tree: a central file, a local copy, a backup folder
 * holding the .slog, and a temp folder with beat files; later lines are added with Append.
 * RefreshUntil repeats the main form's timer steps (refresh, mark new links open, check the users
 * of requests, remember the connection state) for up to 100 rounds of 100 ms.
 * CentralAccessRuleTests build CentralAccess records from single lines and merge them with
 * UpdateFromList, without touching any file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.UI;
using Xunit;

namespace ShareMonitor.Tests
{
    /// <summary>
    /// Central file access as the monitor's timer reads it from a session log the test writes.
    /// </summary>
    [Collection("Monitor")]
    public class SessionLogJobTests
    {
        // Each log has sessions of its own: the monitor keeps the sessions it has claimed for a
        // process.
        private string Alice = Guid.NewGuid().ToString("N").Substring(0, 8);
        private string Bob = Guid.NewGuid().ToString("N").Substring(0, 8);
        private string Carol = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Format of a log line: "$", session id, local time with milliseconds, then the tag and
        /// its content.
        /// </summary>
        private static string Line(string uid, DateTime time, string tagAndContent)
        {
            return "$" + uid + " " + time.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + tagAndContent;
        }

        /// <summary>
        /// Lines of a session head, in this order; a test takes the first 7 (through central=) to
        /// leave out local, timer and timebias.
        /// </summary>
        private static IEnumerable<string> Head(string uid, DateTime time, string user, string machine, string central, string local,
            string build = "2027 (20260301_1515(x64))")
        {
            return new[]
            {
                Line(uid, time, ">Session  $" + uid), " user=\"" + user + "\"", " build=\"" + build + "\"",
                " journal=\"journal.0142.txt\"", " host=127.0.0.1 \"" + machine + "\"", " server=\"localhost\"",
                " central=\"" + central + "\"", " local=\"" + local + "\"", " timer=\"" + uid + ".beat\"", " timebias=0"
            };
        }

        /// <summary>
        /// The central file, its session log (as the host writes it: UTF-16 with CRLF) and the
        /// local copy of the user on this machine.
        /// </summary>
        private SharingLink LinkOnLog(out string slog, string build = "2027 (20260301_1515(x64))",
            string header = "Worksharing Log File, Version 2.1")
        {
            // Unique root folder, so no two tests share a log.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string central = Path.Combine(root, "Tower.rvt");
            string local = Path.Combine(root, "Tower_alice.rvt");
            Directory.CreateDirectory(Path.Combine(root, "Tower_backup"));
            Directory.CreateDirectory(Path.Combine(root, "Revit_temp"));
            // Beat files exist for the Alice and Bob sessions, named after the timer values in
            // their heads; the Carol session has none.
            File.WriteAllText(Path.Combine(root, "Revit_temp", Alice + ".beat"), "beat");
            File.WriteAllText(Path.Combine(root, "Revit_temp", Bob + ".beat"), "beat");
            File.WriteAllText(central, "central");
            File.WriteAllText(local, "local");
            // The Alice session uses this machine's host name, so the monitor takes it as the
            // current user's session.
            string host = Dns.GetHostEntry(Dns.GetHostName()).HostName;
            // Ten minutes back, so every record lies in the past.
            DateTime now = DateTime.Now.AddMinutes(-10);

            List<string> lines = new List<string> { header };
            // A session head from a week ago that the monitor does not keep.
            lines.AddRange(Head(Carol, DateTime.Now.AddDays(-7), "carol", "ws-carol", central, "/carol/Tower.rvt"));
            lines.AddRange(Head(Alice, now, "alice", host, central, local, build));
            lines.AddRange(Head(Bob, now.AddSeconds(1), "bob", "ws-bob", central, "/bob/Tower_bob.rvt"));
            // The Bob session opens the central file and finishes 3 s later; the Alice session
            // synchronizes with a save. These are the two completed accesses the tests wait for.
            lines.Add(Line(Bob, now.AddSeconds(2), ">Open:Central"));
            lines.Add(Line(Bob, now.AddSeconds(5), "<Open:Central"));
            lines.Add(Line(Alice, now.AddSeconds(10), ">STC"));
            lines.Add(Line(Alice, now.AddSeconds(11), ">STC:Save"));
            lines.Add(Line(Alice, now.AddSeconds(15), "<STC:Save"));
            lines.Add(Line(Alice, now.AddSeconds(16), "<STC"));
            // A new synchronize start whose time has no milliseconds and which never ends, so only
            // two accesses are completed.
            lines.Add("$" + Alice + " " + now.AddSeconds(17).ToString("yyyy-MM-dd HH:mm:ss") + " >STC");
            slog = Path.Combine(root, "Tower_backup", "Tower.slog");
            // Encoding.Unicode writes UTF-16 with a byte-order mark at the start of the file, and
            // the lines end in CRLF.
            File.WriteAllText(slog, string.Join("\r\n", lines) + "\r\n", Encoding.Unicode);
            return new SharingLink(local, central, Guid.NewGuid() + "Monitor");
        }

        private static void Append(string slog, params string[] lines)
        {
            // Little-endian UTF-16 without a byte-order mark, so appended text does not put a mark
            // in the middle of the file.
            File.AppendAllText(slog, string.Join("\r\n", lines) + "\r\n", new UnicodeEncoding(false, false));
        }

        /// <summary>
        /// Runs the timer's refresh until the condition holds; the first read runs in the
        /// background, and the main form then marks the link open and checks the users of the
        /// requests, as its timer does.
        /// </summary>
        private static bool RefreshUntil(SharingLink link, Func<bool> condition, Action tick = null)
        {
            // At most 100 rounds of 100 ms, about 10 s.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                link.Refresh();
                // The first refresh leaves the link New; the main form then marks it Open, as done
                // here.
                if (RecordStatus.New == link.RecordStatus)
                    link.RecordStatus = RecordStatus.Open;
                // When session heads have changed, every request is rechecked; otherwise only the
                // changed ones. The set is copied to a list before the loop.
                foreach (Request request in (0 < link.ChangedSessionHeadDic.Count ? link.RequestSet : link.ChangeRequestSet).ToList())
                {
                    if (RecordStatus.Close != request.RecordStatus)
                        link.CheckRequestUsers(request, true);
                }
                tick?.Invoke();
                // Remembers this round's connection state so the next round can see whether it
                // changed.
                link.IsCFSLastTime = link.IsCFSConnected;
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// An editing request block: the sender asks for an element that the receiver owns.
        /// </summary>
        private static string[] Ask(string uid, DateTime time, Guid id, string sender, string receiver)
        {
            // The block lists two entries: the sender's, with the id under "by", and the
            // receiver's, with the id under "against"; "<MEE" closes it.
            return new[]
            {
                Line(uid, time, ">MEE:RequestMatrix  2"), " 1 by", " " + id + " ", " 0 against", " \"" + sender + "\"",
                " 0 by", " 1 against", " " + id + " ", " \"" + receiver + "\"", Line(uid, time, "<MEE")
            };
        }

        /// <summary>
        /// A reply block written by the receiver's session, such as ` id by "alice"` for a denial.
        /// </summary>
        private static string[] Reply(string uid, string block, string result)
        {
            // For example, block "Deny" with the result ` id by "alice"`, written by the
            // receiver's session.
            return new[] { Line(uid, DateTime.Now, ">" + block + ":RequestMatrix  1"), result, Line(uid, DateTime.Now, "<" + block) };
        }

        private static Alert AlertOf(SharingLink link, AlertType type)
        {
            // Null when no alert of that type exists yet, which is why callers use ?. while they
            // wait.
            return link.AlertSet.FirstOrDefault(a => type == a.Type);
        }

        [Fact]
        public void SessionsAndFinishedAccessesAreReadAndTheMonitorRegisters()
        {
            // A build string without a space is read as a release number of its own.
            SharingLink link = LinkOnLog(out string slog, "20260301_1515(x64)");

            // The two completed accesses are the Bob session's open and the Alice session's
            // synchronize.
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            Assert.Contains(Alice, link.SessionHeadDic.Keys);
            Assert.Contains(Bob, link.SessionHeadDic.Keys);
            // The week-old Carol session is not among the kept session heads.
            Assert.DoesNotContain(Carol, link.SessionHeadDic.Keys);
            Assert.Contains(link.AccessSet, a => Bob == a.UId && CAAction.Open == a.Action);
            Assert.Contains(link.AccessSet, a => Alice == a.UId && CAAction.STC == a.Action);
            Assert.True(RefreshUntil(link, () => link.SessionHeadDic[Alice].IsCurrentUser));
            string host = Dns.GetHostEntry(Dns.GetHostName()).HostName;
            // The monitor registers itself by appending a ">WM:" line with this machine's host
            // name.
            Assert.True(RefreshUntil(link, () => File.ReadAllText(slog, Encoding.Unicode).Contains(">WM:" + host)));
            // The registration is appended without a byte-order mark of its own.
            Assert.DoesNotContain("\uFEFF", File.ReadAllText(slog, Encoding.Unicode), StringComparison.Ordinal);

            // A session head that ends the lines read, without the optional local and timer lines.
            string dave = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A head cut off after central=, as the last lines read.
            Append(slog, Head(dave, DateTime.Now, "dave", "ws-dave", link.CentralFile, "/dave/Tower.rvt").Take(7).ToArray());
            Assert.True(RefreshUntil(link, () => link.SessionHeadDic.ContainsKey(dave)));

            // Closing the session appends a "<WM:Session" line to the log.
            link.WriteCloseSession();
            Assert.Contains("<WM:Session", File.ReadAllText(slog, Encoding.Unicode));
        }

        [Fact]
        public void OpenHistoryShowsAnAccessThatFinishes()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            using (HistoryDlg history = new HistoryDlg(link))
            {
                DataGridView grid = history.Controls[0].Controls.OfType<DataGridView>().Single();
                // The history lists the two finished accesses.
                Assert.Equal(2, grid.Rows.Count);

                // ">RL" starts a new access, and "<RL:Read  UserCancel" ends it as Cancelled;
                // passing that access to Update must add a third row.
                Append(slog, Line(Bob, DateTime.Now, ">RL"));
                Assert.True(RefreshUntil(link, () => link.AccessSet.Any(a => Bob == a.UId && CAAction.RL == a.Action)));
                Append(slog, Line(Bob, DateTime.Now, "<RL:Read  UserCancel"));
                Assert.True(RefreshUntil(link, () => link.ChangedAccessSet.Any(a => CAStatus.Cancelled == a.Status)));
                history.Update(link.ChangedAccessSet.Single(a => CAStatus.Cancelled == a.Status));

                Assert.Equal(3, grid.Rows.Count);
            }
        }

        [Fact]
        public void MissingLogDisconnectsAndItsReturnReconnects()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count > 0 && link.IsCFSConnected));

            // With the log moved away the link disconnects, and moving it back reconnects it.
            File.Move(slog, slog + ".away");
            Assert.True(RefreshUntil(link, () => !link.IsCFSConnected));
            File.Move(slog + ".away", slog);
            Assert.True(RefreshUntil(link, () => link.IsCFSConnected));
        }

        [Fact]
        public void RequestIsListedAsPendingUntilItsReceiverDeniesIt()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            RequestPanel pane = new RequestPanel();
            DataGridView grid = pane.Controls.OfType<DataGridView>().Single();
            Guid id = Guid.NewGuid();

            Append(slog, Ask(Alice, DateTime.Now, id, "alice", "bob"));
            // The pane is refreshed on each round, so the wait ends once its grid shows the one
            // request.
            Assert.True(RefreshUntil(link, () => 1 == grid.Rows.Count, () => pane.UpdateData(link)));
            Request request = link.RequestSet.Single(r => id == r.RequestGUID);
            // Sender, receiver and the pending status text.
            Assert.Equal(("alice", "bob", Properties.Resources.RequestPend), (request.Sender, request.UserString, request.StatusString));

            // After the receiver's denial the pane shows no rows, while the request stays in
            // RequestSet with status Denied.
            Append(slog, Reply(Bob, "Deny", " " + id + " by \"alice\""));
            Assert.True(RefreshUntil(link, () => 0 == grid.Rows.Count, () => pane.UpdateData(link)));
            request = link.RequestSet.Single(r => id == r.RequestGUID);
            Assert.Equal((ERStatus.Denied, Properties.Resources.RequestDeny), (request.Status, request.StatusString));
        }

        [Fact]
        public void RelinquishGrantsTheRequestsBeforeItAndAKilledSessionClosesThem()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            Guid granted = Guid.NewGuid(), killed = Guid.NewGuid();
            DateTime now = DateTime.Now;

            // A request at -5 s followed by a relinquish at -4 s from the receiver's session: the
            // earlier request becomes FullGranted.
            Append(slog, Ask(Alice, now.AddSeconds(-5), granted, "alice", "bob"));
            Append(slog, Line(Bob, now.AddSeconds(-4), ">RelinquishAllMine"));
            Assert.True(RefreshUntil(link, () => link.RequestSet.Any(r => granted == r.RequestGUID && ERStatus.FullGranted == r.Status)));

            // A request made after the relinquish stays Pending.
            Append(slog, Ask(Alice, now.AddSeconds(-3), killed, "alice", "bob"));
            Assert.True(RefreshUntil(link, () => link.RequestSet.Any(r => killed == r.RequestGUID)));
            Assert.Equal(ERStatus.Pending, link.RequestSet.Single(r => killed == r.RequestGUID).Status);
            // A kill line from the receiver's session must close the pending request.
            Append(slog, Line(Bob, now.AddSeconds(-2), ">Kill:RequestMatrix"));
            Assert.True(RefreshUntil(link, () => RecordStatus.Close == link.RequestSet.Single(r => killed == r.RequestGUID).RecordStatus));
        }

        [Fact]
        public void SenderIsWarnedWhileTheReceiverHasNoMonitorOrNoFileOpen()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            string dave = Guid.NewGuid().ToString("N").Substring(0, 8);

            // Bob works in the file but runs no monitor.
            Append(slog, Ask(Alice, DateTime.Now, Guid.NewGuid(), "alice", "bob"));
            // A NoMonitor alert is raised as New while the receiver's session has no ">WM:"
            // registration.
            Assert.True(RefreshUntil(link, () => RecordStatus.New == AlertOf(link, AlertType.NoMonitor)?.Status));
            // Once the receiver registers a monitor, the alert moves to Update.
            Append(slog, Line(Bob, DateTime.Now, ">WM:ws-bob"));
            Assert.True(RefreshUntil(link, () => RecordStatus.Update == AlertOf(link, AlertType.NoMonitor).Status));

            // Dave has no session in the file until he opens it.
            Append(slog, Ask(Alice, DateTime.Now, Guid.NewGuid(), "alice", "dave"));
            // A NoFile alert is raised as New while the receiver has no session in the file; a
            // head for that user moves it to Update.
            Assert.True(RefreshUntil(link, () => RecordStatus.New == AlertOf(link, AlertType.NoFile)?.Status));
            Append(slog, Head(dave, DateTime.Now, "dave", "ws-dave", link.CentralFile, "/dave/Tower_dave.rvt").ToArray());
            Assert.True(RefreshUntil(link, () => RecordStatus.Update == AlertOf(link, AlertType.NoFile).Status));

            // A request between two other users warns nobody here.
            Guid others = Guid.NewGuid();
            Append(slog, Ask(Bob, DateTime.Now, others, "bob", "erin"));
            Assert.True(RefreshUntil(link, () => link.RequestSet.Any(r => others == r.RequestGUID)));
            // A request between two other users leaves the NoFile alert as it was.
            Assert.Equal(RecordStatus.Update, AlertOf(link, AlertType.NoFile).Status);
        }

        [Fact]
        public void SameUserOnAnotherMachineIsNotedUntilThatSessionEnds()
        {
            SharingLink link = LinkOnLog(out string slog);
            Assert.True(RefreshUntil(link, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            string other = Guid.NewGuid().ToString("N").Substring(0, 8);

            // A head with the same user name from another machine raises a SameUser alert; ending
            // that session moves it to Update.
            Append(slog, Head(other, DateTime.Now, "alice", "ws-alice2", link.CentralFile, "/alice2/Tower_alice.rvt").ToArray());
            Assert.True(RefreshUntil(link, () => RecordStatus.New == AlertOf(link, AlertType.SameUser)?.Status));
            Append(slog, Line(other, DateTime.Now, "<Session"));
            Assert.True(RefreshUntil(link, () => RecordStatus.Update == AlertOf(link, AlertType.SameUser).Status));
        }

        [Fact]
        public void InvalidHeaderOldReleaseAndCrashComeFromTheLog()
        {
            // An older release in the Alice session's build and a different header version give an
            // InvalidBuild alert and an InvalidSlogHeader alert.
            SharingLink link = LinkOnLog(out string slog, "2026 (20250301_1515(x64))", "Worksharing Log File, Version 3.0, copyright 2026 Autodesk, Inc.");

            Assert.True(RefreshUntil(link, () => null != AlertOf(link, AlertType.InvalidBuild)));
            Assert.Equal(Properties.Resources.SlogIsInvalidSummary, AlertOf(link, AlertType.InvalidSlogHeader).ShortString);
            // The build alert carries the id of the session whose build is old.
            Assert.Equal(Alice, AlertOf(link, AlertType.InvalidBuild).UId);

            // A crash line turns the Bob session's head into history.
            Append(slog, Line(Bob, DateTime.Now, ">Crash"));
            Assert.True(RefreshUntil(link, () => link.SessionHeadDic[Bob].IsHistory));
        }

        /// <summary>
        /// The monitor's set of open documents, holding the one that 004 reports for the log.
        /// </summary>
        private RevitSharingSet SetOnLog(out string slog, out Win32API.LinkInfo info, string build = "2027 (20260301_1515(x64))")
        {
            // The probe link only builds the log and supplies its paths; the set makes its own
            // link from LinkInfo, where m_status true reports the document open.
            SharingLink probe = LinkOnLog(out slog, build);
            info = new Win32API.LinkInfo
            {
                m_centralFilePath = probe.CentralFile, m_localFilePath = probe.LocalFile, m_formGuid = probe.CommandGUID, m_status = true
            };
            RevitSharingSet set = new RevitSharingSet();
            set.UpdateLinkSet(info);
            return set;
        }

        private static bool RefreshUntil(RevitSharingSet set, Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                set.Refresh();
                // New links are marked Open each round, as the main form does.
                foreach (SharingLink link in set.LinkSet.Where(l => RecordStatus.New == l.RecordStatus))
                    link.RecordStatus = RecordStatus.Open;
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void RequestHistoryListsTheFinishedRequestsOfTheUser()
        {
            // One request is denied and one stays pending; the history must list only the denied
            // one.
            RevitSharingSet set = SetOnLog(out string slog, out _);
            SharingLink link = set.LinkSet.Single();
            Assert.True(RefreshUntil(set, () => link.AccessSet.Count(a => CAStatus.Completed == a.Status) == 2));
            Guid denied = Guid.NewGuid(), pending = Guid.NewGuid();
            Append(slog, Ask(Alice, DateTime.Now, denied, "alice", "bob"));
            Append(slog, Ask(Alice, DateTime.Now, pending, "alice", "bob"));
            Append(slog, Reply(Bob, "Deny", " " + denied + " by \"alice\""));
            Assert.True(RefreshUntil(set, () => link.RequestSet.Any(r => denied == r.RequestGUID && ERStatus.Denied == r.Status)));

            using (RequestHistoryDlg history = new RequestHistoryDlg(set))
            {
                DataGridView grid = history.Controls.OfType<DataGridView>().Single();
                DataGridViewRow row = Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                // The first three cells: sender (with a leading space), receiver and the denial
                // text.
                Assert.Equal(new object[] { " alice", "bob", Properties.Resources.RequestDeny },
                    row.Cells.Cast<DataGridViewCell>().Take(3).Select(c => c.Value));
            }
        }

        [Fact]
        public void AlertOfAClosedDocumentIsResolved()
        {
            // An older build raises an InvalidBuild alert, and the test waits until its status is
            // Waiting.
            RevitSharingSet set = SetOnLog(out _, out Win32API.LinkInfo info, "2026 (20250301_1515(x64))");
            Func<Alert> alert = () => set.Alerts.FirstOrDefault(a => AlertType.InvalidBuild == a.Type);
            Assert.True(RefreshUntil(set, () => RecordStatus.Waiting == alert()?.Status));

            // Reporting the document closed and then clearing links empties the set and moves the
            // alert to Update.
            info.m_status = false;
            set.UpdateLinkSet(info);
            set.ClearLinks();
            Assert.Empty(set.LinkSet);
            Assert.Equal(RecordStatus.Update, alert().Status);
        }
    }

    public class CentralAccessRuleTests
    {
        /// <summary>
        /// Builds a record from one line with a fixed session id and a fixed date, where only the
        /// second varies.
        /// </summary>
        private static CentralAccess Line(string tagAndContent, int second)
        {
            return new CentralAccess("$a1b2c3d4 2026-12-13 09:20:" + second.ToString("00") + ".000 " + tagAndContent);
        }

        /// <summary>
        /// Each record either merges into one already listed, which is then replaced by the record
        /// with the same ID, or is added when UpdateFromList finds nothing; all must merge into a
        /// single access.
        /// </summary>
        private static CentralAccess Merge(params CentralAccess[] records)
        {
            List<CentralAccess> list = new List<CentralAccess>();
            foreach (CentralAccess record in records)
            {
                if (!record.UpdateFromList(list, false))
                    list.Add(record);
                else
                    list[list.FindIndex(a => a.ID == record.ID)] = record;
            }
            return Assert.Single(list);
        }

        [Fact]
        public void EndRecordMergesIntoItsStart()
        {
            CentralAccess start = Line(">STC", 0);
            // Start, save start, save end and end: the access is Completed, starts at the first
            // line's time and ends at the last line's, 09:20:09.
            CentralAccess access = Merge(start, Line(">STC:Save", 1), Line("<STC:Save", 5), Line("<STC", 9));

            Assert.Equal(CAStatus.Completed, access.Status);
            Assert.Equal(start.Time, access.StartDateTime);
            Assert.Equal(new DateTime(2026, 12, 13, 9, 20, 9), access.EndDateTime);
        }

        [Fact]
        public void SynchronizeThatEndsWithoutSavingFailed()
        {
            // A synchronize that ends with no save step is Failed with the content "unknown
            // reason.".
            CentralAccess access = Merge(Line(">STC", 0), Line("<STC", 3));

            Assert.Equal(CAStatus.Failed, access.Status);
            Assert.Equal("unknown reason.", access.Content);
        }

        [Fact]
        public void TimeRemainingCountsTicksOfTheInterval()
        {
            CentralAccess access = Line(">STC:Save", 0);
            // Ticks per minute. With a 1000 ms interval that is 60, so 62 * 60 + 30 = 3750 ticks =
            // 3750 s, which is 1 hour 2 min 30 s.
            int minute = 60000 / ShareOptions.General.Interval;
            access.RemainInterval = 62 * minute + minute / 2;

            List<string> text = Utility.GetStepAndTimeRemaining(access);

            // The step text, an empty line, then the remaining time.
            Assert.Equal(new[] { "Saving changes to central", string.Empty, "1 hour 2 min 30 s" }, text);
        }
    }
}
