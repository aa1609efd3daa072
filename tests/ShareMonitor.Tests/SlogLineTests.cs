/*
 * Unit tests for parsing slog lines into records, for reading progress files, for record equality
 * and user lists, and for the notification size formula. Most tests build a record from one raw
 * line and assert on its parsed fields. Each test class stands alone and shares no state.
 */
using System;
using System.Collections.Generic;
using ShareMonitor.Data;
using ShareMonitor.Performance;
using Xunit;

namespace ShareMonitor.Tests
{
    public class SlogLineTests
    {
        [Fact]
        public void LineSplitsIntoIdTimeTagAndContent()
        {
            // A line is a dollar-prefixed id, a date, a time with milliseconds, a one-character
            // tag and free content. Here the '>' tag is expected to map to StartTag.
            SlogRecord record = new SlogRecord("$a1b2c3d4 2026-12-13 09:20:00.052 >STC:RL:Read");

            Assert.Equal("a1b2c3d4", record.UId);
            Assert.Equal(new DateTime(2026, 12, 13, 9, 20, 0, 52), record.Time);
            Assert.Equal(SlogRecord.StartTag, record.Tag);
            Assert.Equal("STC:RL:Read", record.Content);
        }

        [Fact]
        public void LineWithoutMillisecondsIsNotSplit()
        {
            // Without the milliseconds part the line is not split at all, so id and content stay
            // empty rather than partly filled.
            SlogRecord record = new SlogRecord("$a1b2c3d4 2026-12-13 09:22:07 >STC");

            Assert.Equal(string.Empty, record.UId);
            Assert.Equal(string.Empty, record.Content);
        }

        [Fact]
        public void WrittenLineParsesBack()
        {
            DateTime time = new DateTime(2026, 12, 13, 7, 5, 3, 9);
            SlogRecord written = new SlogRecord("0a1b2c3d", time, SlogRecord.EndTag, "WM:host");

            // Round trip: the written record's text must parse back into the same time (down to 9
            // ms) and content.
            SlogRecord read = new SlogRecord(written.ToString());

            Assert.Equal(time, written.Time);
            Assert.Equal(time, read.Time);
            Assert.Equal("WM:host", read.Content);
        }
    }

    public class CentralAccessLineTests
    {
        /// <summary>
        /// Prefixes a fixed id and timestamp, so each test supplies only the tag character and the
        /// content.
        /// </summary>
        private static CentralAccess Line(string tagAndContent)
        {
            return new CentralAccess("$a1b2c3d4 2026-12-13 09:20:00.052 " + tagAndContent);
        }

        [Fact]
        public void OpenOfTheCentralFileStartsAndEnds()
        {
            CentralAccess start = Line(">Open:Central");
            CentralAccess end = Line("<Open:Central");

            // A start line gives 0 percent, and the matching end line gives Completed and 100
            // percent, with its end time taken from the line's own time.
            Assert.Equal(CAAction.Open, start.Action);
            Assert.Equal(CAStatus.OpeningFile, start.Status);
            Assert.Equal(0, start.Percent);
            Assert.Equal(CAAction.Open, end.Action);
            Assert.Equal(CAStatus.Completed, end.Status);
            Assert.Equal(100, end.Percent);
            Assert.Equal(end.Time, end.EndDateTime);
        }

        [Theory]
        [InlineData(">STC:RL:Read", CAStatus.Updating)]
        [InlineData(">STC:RL:DP", CAStatus.ReloadingLatest)]
        [InlineData(">STC:pairC  x", CAStatus.PairCentral)]
        [InlineData(">STC:pairL  x", CAStatus.Updating)]
        [InlineData(">STC:Save", CAStatus.SavingFile)]
        [InlineData(">STC:STL", CAStatus.SavingLocal)]
        public void SynchronizeStepsGiveTheirStatus(string line, CAStatus status)
        {
            CentralAccess access = Line(line);

            Assert.Equal(CAAction.STC, access.Action);
            Assert.Equal(status, access.Status);
        }

        [Fact]
        public void ProgressLineNamesItsFileAndLimits()
        {
            // A '.' tag line is classed as Other, while its quoted path and its lo and hi values
            // are read into ProgressPath and the two limits.
            CentralAccess access = Line(".STC:Save:Progress  lo=10 hi=52428800 \"a1b2c3d4_stc.prog\"");

            Assert.Equal(CAAction.Other, access.Action);
            Assert.Equal("a1b2c3d4_stc.prog", access.ProgressPath);
            Assert.Equal(10, access.LowLimit);
            Assert.Equal(52428800, access.HighLimit);
        }

        [Fact]
        public void ProgressFileSkipsALineThatIsNotProgress()
        {
            string prog = System.IO.Path.GetTempFileName();
            // The middle line has no timestamp or "sent" value and must be skipped, not fail the
            // read. The expected progress of 50 then comes from the two "sent" lines (10 and 60)
            // under limits 10 and 110.
            System.IO.File.WriteAllText(prog, "2026-12-13 09:20:05.000 sent = 10\nSaving to central\n2026-12-13 09:20:07.000 sent = 60\n");
            ShareMonitor.Files.ProgressFile file = new ShareMonitor.Files.ProgressFile(prog, 10, 110);

            Assert.True(file.ReadFile());
            Assert.Equal(50, file.Progress);
        }

        [Fact]
        public void ErrorLineFailsTheActionAndKeepsTheErrorType()
        {
            // After the double space come the word Error and a quoted error type; the error type
            // becomes the content, and the record fails at 0 percent with its end time set to the
            // line's time.
            CentralAccess access = Line("<STC:Save  Error  \"CRE_CONFLICT\"");

            Assert.Equal(CAAction.STC, access.Action);
            Assert.Equal(CAStatus.Failed, access.Status);
            Assert.Equal("CRE_CONFLICT", access.Content);
            Assert.Equal(0, access.Percent);
            Assert.Equal(access.Time, access.EndDateTime);
        }

        [Fact]
        public void CancelAndBusyLines()
        {
            Assert.Equal(CAStatus.Cancelled, Line("<RL:Read  UserCancel").Status);
            Assert.Equal(CAStatus.Waiting, Line(">STC  busy").Status);
        }
    }

    public class RecordComparisonTests
    {
        [Fact]
        public void RecordsAreNeverEqualToNullAndCopiesShareTheirHash()
        {
            Alert alert = new Alert("Short", "Detail") { Type = AlertType.NoFile };
            CentralAccess access = new CentralAccess("$a1b2c3d4 2026-12-13 09:20:00.052 >Open:Central");

            Assert.False(alert.Equals(null));
            Assert.False(access.Equals(null));
            // The copy must compare equal and hash alike, so the set holds one item.
            Assert.Single(new HashSet<CentralAccess> { access, CentralAccess.Copy(access) });
        }

        [Fact]
        public void UserListKeepsANameThatEndsAnEarlierOne()
        {
            Request request = new Request("alice", "jimbob", "a1b2c3d4", Guid.NewGuid(), DateTime.Now, "Pending");
            request.StatusList.Add(new PartStatus("bob", ERStatus.Pending));
            // "bob" is a suffix of "jimbob", yet both names must appear in the user string.
            request.StatusList.Add(new PartStatus("jimbob", ERStatus.Pending));

            Assert.Equal("jimbob, bob", request.UserString);
        }
    }

    public class NotificationFormulaTests
    {
        [Fact]
        public void RequiredSizeIsTheFloorUntilTheFileTermPassesIt()
        {
            NotificationFormula formula = new NotificationFormula();
            formula.MinSizeIndependent = 200;
            formula.MinSizeDependent = 100;
            formula.MinSizeCoefficient = 0.5;

            Assert.Equal(200, formula.MinRequired(200));
            // The expected 250 equals 100 plus 0.5 times 300, which exceeds the 200 floor. At 200
            // that same sum is also 200.
            Assert.Equal(250, formula.MinRequired(300));
        }
    }
}
