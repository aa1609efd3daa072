/*
 * Reads a progress log and turns the number on its last matching line into a percentage relative
 * to the low and high bounds given to the constructor.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using ShareMonitor.Data;

namespace ShareMonitor.Files
{
    internal class ProgressFile : IOFile
    {
        private int m_progress = 0;

        private readonly Regex m_Regex;

        private int m_low = 0;

        private int m_high = 0;

        #region Public Properties

        public int Progress => m_progress;

        #endregion Public Properties

        #region Constructors

        public ProgressFile(string path) : base(path)
        {
            // Matches a time stamp in SlogRecord's time pattern, then any text, then " = " and
            // digits captured as number.
            string expr = SlogRecord.PatternTime + ".+ = (?<number>\\d+)";
            m_Regex = new Regex(expr);
        }

        public ProgressFile(string path, int low, int high) : base(path) 
        { 
            m_low = low;
            m_high = high;
            
            string expr = SlogRecord.PatternTime + ".+ = (?<number>\\d+)";
            m_Regex = new Regex(expr);
        }

        #endregion Constructors


        public override bool ReadFile(CancellationToken cancellationToken = default)
        {
            bool result = base.ReadFile(cancellationToken);
            if (!result)
                return false;

            ParseStrings();
            return true;
        }

        /// <summary>
        /// Each matching line overwrites m_progress, so the last one wins. With low 100, high 300
        /// and a value of 150, the result is (150 - 100) / 200 * 100 = 25. When high is not above
        /// low, as with the one-argument constructor, progress keeps its previous value.
        /// </summary>
        private void ParseStrings()
        {
            var list = Strings;
            if (list == null)
                return;
            
            foreach (string str in list)
            {
                // A line that does not match is skipped; the last matching line gives the progress.
                if (!m_Regex.Match(str).Success)
                    continue;

                // Digits too large for an int make Convert throw here, and the exception leaves
                // ReadFile.
                int value = Convert.ToInt32(m_Regex.Match(str).Groups["number"].Value, Utility.CultureForNumber);
                int value_progress = m_high - m_low;
                if (value_progress > 0)
                    m_progress = (int)(((double)(value - m_low) / (double)value_progress) * 100.0);
            }
        }
    }
}
