/*
 * Converts slog lines to and from their fields. The string constructor uses one regex to pull out
 * an 8-digit hex id, a millisecond timestamp, a one-character tag and the rest of the line. The
 * four-field constructor writes that same layout back out. ToString returns the stored line text
 * in both cases.
 */
namespace ShareMonitor.Data;

using System;
using System.Text.RegularExpressions;

public class SlogRecord
{
    public string UId
    {
        get { return m_uid; }
        set { m_uid = value; }
    }

    public DateTime Time
    {
        get { return m_time; }
        set { m_time = value; }
    }

    public string Tag
    {
        get { return m_tag; }
        set { m_tag = value; }
    }

    public string Content
    {
        get { return m_content; }
        set { m_content = value; }
    }

    public static string Space = " ";
    public static string StartTag = ">";
    public static string EndTag = "<";
    public static string MonitorTag = "WM:";

    public static string Period = ".";

    public static string PatternHex = @"(?<Id>[a-fA-F\d]{8})";
    public static string PatternGuid = @"(?<Guid>[a-fA-F\d]{8}-(?:[a-fA-F\d]{4}-){3}[a-fA-F\d]{12})";
    public static string PatternTime = @"(?<Time>(\d){4}-(\d){2}-(\d){2} (\d){2}:(\d){2}:(\d){2}.(\d){3})";
    /// <summary>
    /// \056 is the octal regex escape for '.', so the tag is '&lt;', '&gt;' or '.'; no space
    /// separates it from the content that follows.
    /// </summary>
    public static string PatternTag = @"(?<Tag><|>|\056{1})";
    public static string PatternContent = @"(?<Content>(.+))";

    private Regex m_regex = null!;
    private string m_uid = string.Empty;
    private DateTime m_time = DateTime.MinValue;
    private string m_tag = string.Empty;
    private string m_content = string.Empty;


    private string m_sum = string.Empty;
    private string m_patternRecord = string.Empty;

    public SlogRecord() 
    { 
        m_sum = $"{m_uid}{Space}{m_time}{Space}{m_tag}{Space}{m_content}";
    }

    /// <summary>
    /// The input is kept as-is for ToString. On no match, the fields keep their empty and
    /// DateTime.MinValue defaults. The pattern is not anchored, so the record may start anywhere in
    /// the input.
    /// </summary>
    public SlogRecord(string input) 
    {
        m_sum = input;

        m_patternRecord = PatternHex + Space + PatternTime + Space + PatternTag + PatternContent;

        m_regex = new Regex(m_patternRecord);
        Match patternMatch = m_regex.Match(m_sum);

        if (patternMatch.Success)
        {
            m_uid = patternMatch.Groups["Id"].Value;
            // DateTime.Parse throws if the matched digits form no valid time, such as month 13.
            m_time = DateTime.Parse(patternMatch.Groups["Time"].Value);
            m_tag = patternMatch.Groups["Tag"].Value;
            m_content = patternMatch.Groups["Content"].Value;
        }
    }

    public SlogRecord(string gid, DateTime time, string slogTag, string slogContent)
    {
        m_uid = gid;
        m_time = time;
        m_tag = slogTag;
        m_content = slogContent;

        string TIME_COMB = "-";
        string CLOCK_COMB = ":";
        // Zero-padding matches PatternTime; for example, month 3 and millisecond 7 give "03" and
        // "007".
        string timeLiteral = time.Year.ToString("D4") + TIME_COMB + time.Month.ToString("D2") + TIME_COMB + time.Day.ToString("D2") + " " + time.Hour.ToString("D2") + CLOCK_COMB + time.Minute.ToString("D2") + CLOCK_COMB + time.Second.ToString("D2") + "." + time.Millisecond.ToString("D3");

        m_sum = $"{m_uid}{Space}{timeLiteral}{Space}{m_tag}{m_content}";
    }

    public override string ToString()
    {
        return m_sum;
    }
}
