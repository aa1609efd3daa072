/*
 * Reads an ini file's lines through the base class, then matches each line against four patterns.
 * A DiskSpaceConstants, VirtualMemoryConstants or PhysicalMemoryConstants line supplies three
 * numbers that are written into the matching performance monitor's notification formula. A
 * WAITINGTIMELIMIT line sets the general waiting limit. Parsing runs only after a successful base
 * read, because it depends on the Strings the base read fills. A later line of the same kind
 * overwrites the values from an earlier one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using ShareMonitor.Data;
using ShareMonitor.Performance;

namespace ShareMonitor.Files
{
    class IniFile : IOFile
    {
        #region Member variables
        Regex m_RegexForDiskSpace;
        Regex m_RegexForVirtualMemory;
        Regex m_RegexForPhysicalMemory;
        Regex m_RegexForWaitingLimit;
        #endregion //Member variables

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">Path to ini file</param>
        public IniFile( string path ) : base( path )
        {
            #region Initialize Regular expression
            // Regular expression with options
            var opt = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;

            // Each pattern is anchored at line start and matched case-insensitively. It expects
            // the keyword followed by whitespace-separated non-space tokens, so
            // "DiskSpaceConstants 100 200 1.5" yields the groups 100, 200 and 1.5.
            string strRule_WaitingTimeLimit = @"^\s*WAITINGTIMELIMIT\s*(?<limitConstant>\S+)\s*\b";
            string strRule_Disk = @"^\s*DiskSpaceConstants" +
                @"\s*(?<fileSizeIndependent>\S+)" +
                @"\s*(?<fileSizeDependent>\S+)" +
                @"\s*(?<fileSizeCoefficient>\S+)\s*\b";
            string strRule_Virtual = @"^\s*VirtualMemoryConstants" +
                @"\s*(?<fileSizeIndependent>\S+)" +
                @"\s*(?<fileSizeDependent>\S+)" +
                @"\s*(?<fileSizeCoefficient>\S+)\s*\b";
            string strRule_Physical = @"^\s*PhysicalMemoryConstants" +
                @"\s*(?<fileSizeIndependent>\S+)" +
                @"\s*(?<fileSizeDependent>\S+)" +
                @"\s*(?<fileSizeCoefficient>\S+)\s*\b";

            // The patterns are built once per instance and reused for every line on each read.
            m_RegexForWaitingLimit = new Regex( strRule_WaitingTimeLimit, opt );
            m_RegexForDiskSpace = new Regex( strRule_Disk, opt );
            m_RegexForVirtualMemory = new Regex( strRule_Virtual, opt );
            m_RegexForPhysicalMemory = new Regex( strRule_Physical, opt );
            #endregion //Initialize Regular expression
        }

        /// <summary>
        /// Returns false without parsing when the base read fails. Returns true even when no line
        /// matched any pattern.
        /// </summary>
        public override bool ReadFile( CancellationToken cancellationToken = default )
        {
            if( !base.ReadFile( cancellationToken ) )
            {
                return false;
            }

            ParseStrings();
            return true;
        }

        private void ParseStrings()
        {
            // If content was not gotten, return.
            if( null == Strings )
            {
                return;
            }

            NotificationFormula formula = null;

            // For each, check each content against regular expression.
            foreach( var s in Strings )
            {
                // The patterns are tried in a fixed order: disk, virtual memory, physical memory,
                // then waiting limit. The first one that matches decides how the line is handled.
                Match match = m_RegexForDiskSpace.Match( s );

                if( match.Success )
                {
                    // NotificationFormula is a class, so this holds a reference to the monitor's
                    // own formula object. The assignments below change that object in place.
                    formula = ShareMonitor.Monitor.Performance.DiskUsage
                        .DiskSpaceNotificationFormula;
                }
                else
                {
                    match = m_RegexForVirtualMemory.Match( s );

                    if( match.Success )
                    {
                        formula = ShareMonitor.Monitor.Performance.VMUsage
                            .VirtualNotificationFormula;
                    }
                    else
                    {
                        match = m_RegexForPhysicalMemory.Match( s );

                        if( match.Success )
                        {
                            formula = ShareMonitor.Monitor.Performance.PMUsage
                                .PhysNotificationFormula;
                        }
                        else
                        {
                            match = m_RegexForWaitingLimit.Match( s );

                            if( match.Success )
                            {
                                double limit;
                                // A value that is not a number, or a zero or negative limit, is
                                // ignored, so the current WaitingLimit stays.
                                if( double.TryParse( match.Groups[ "limitConstant" ].Value,
                                    NumberStyles.Float | NumberStyles.AllowThousands,
                                    Utility.CultureForNumber, out limit ) && limit > 0 )
                                {
                                    ShareOptions.General.WaitingLimit = limit;
                                }
                            }
                        }
                    }
                }

                // The first two values are read as megabytes and stored as bytes, so "100" becomes
                // 104857600. The coefficient is stored unscaled. If a later conversion throws, the
                // values already assigned stay, and the exception is swallowed.
                if( match.Success && null != formula )
                {
                    try
                    {
                        formula.MinSizeIndependent = Convert.ToDouble(
                            match.Groups[ "fileSizeIndependent" ].Value,
                            Utility.CultureForNumber ) * 1024 * 1024;
                        formula.MinSizeDependent = Convert.ToDouble(
                            match.Groups[ "fileSizeDependent" ].Value,
                            Utility.CultureForNumber ) * 1024 * 1024;
                        formula.MinSizeCoefficient = Convert.ToDouble(
                            match.Groups[ "fileSizeCoefficient" ].Value,
                            Utility.CultureForNumber );
                    }
                    catch
                    {
                        // Ignore
                    }
                }
            }
        }
    }
}
