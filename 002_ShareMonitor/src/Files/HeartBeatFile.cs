/*
 * Tracks whether a heartbeat file keeps growing between polls and reports a stall once its size
 * has stayed unchanged for too many checks in a row.
 */
using System.Threading;
using ShareMonitor.Data;

namespace ShareMonitor.Files
{
    public class HeartBeatFile : IOFile
    {
        public string Path { get { return m_path; } }
        string m_path = string.Empty;
        long m_size = 0;
        long m_count = 0;

        public HeartBeatFile( string path ) : base( path )
        {
            m_path = path;
            m_count = 0;
        }

        public bool CheckBeatUpdate()
        {
            long prevSize = m_size;

            if( !ReadFile( ref m_size, default( CancellationToken ) ) )
            {
                return false;
            }

            // Only growth counts as a beat, so a smaller or equal size is a miss. With an Interval
            // of 1000 the limit is 120, so the 121st straight miss returns false, as does each
            // later miss until the size grows.
            bool changed = ( m_size - prevSize ) > 0;
            
            if( !changed )
            {
                m_count++;
                if( m_count > 120000 / ShareOptions.General.Interval )
                {
                    return false;
                }
            }
            else
            {
                m_count = 0;
            }

            return true;
        }

        /// <summary>
        /// Clears the stored size but not the miss count, so the next read of any nonzero size
        /// counts as growth.
        /// </summary>
        public void Reset()
        {
            m_size = 0;
        }
    }
}
