/*
 * Reads a text file into a list of lines and writes lines back, either replacing the file or
 * appending to it under a byte-range lock. A read can resume from a saved byte offset. A read from
 * offset 0 detects the encoding from any byte-order mark and keeps it in m_encoding, which later
 * offset reads and all writes reuse. Reading opens the file sharing read, write and delete, so
 * another process can keep writing it meanwhile. The locked append holds a lock on the range just
 * past the current end while it writes, so other writers taking the same lock wait for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace ShareMonitor.Files
{
    public class IOFile
    {
        private string m_path = string.Empty;

        /// <summary>
        /// Starts as UTF-16 little-endian and is replaced by the detected encoding after each
        /// successful read from offset 0.
        /// </summary>
        private Encoding m_encoding = new UnicodeEncoding();

        /// <summary>
        /// Replaced by a new list at the start of every read, so it holds only the lines of the
        /// latest read.
        /// </summary>
        private List<string> m_strings = new List<string>();

        /// <summary>
        /// Used only by the write methods; the read method opens its own local stream.
        /// </summary>
        private FileStream m_fileStream = null;


        #region Public Properties

        public List<string> Strings => m_strings;

        #endregion Public Properties

        public IOFile(string path) 
        {
            m_path = path;
        }

        /// <summary>
        /// Reads lines from byte offset position to the end of the file. On success it sets
        /// position to the end of the file, so the next call reads only the lines added since. It
        /// returns false and leaves position unchanged if the file is missing, cannot be opened or
        /// a read fails; a cancellation is caught and reported as a failure too.
        /// </summary>
        public virtual bool ReadFile(ref long position, CancellationToken cancellation = default)
        {
            m_strings = new List<string>();

            if (!File.Exists(m_path))
                return false;
            
            // open the file so that others may still write to or delete it
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete);
            }
            catch
            {
                return false;
            }

            TextReader txtReader = null;
            try
            {
                fileStream.Seek(position, SeekOrigin.Begin);
                // At offset 0 the reader can detect the encoding from a byte-order mark; a later
                // offset lands mid-file where there is no mark, so the stored encoding is used.
                if (position == 0)
                {
                    txtReader = new StreamReader(fileStream, true);
                }
                else
                {
                    txtReader = new StreamReader(fileStream, m_encoding);
                }
            }
            catch
            {
                fileStream.Close();
                return false;
            }

            bool success = false;
            string str = string.Empty;
            try
            {
                while ((str = txtReader.ReadLine()) != null)
                {
                    cancellation.ThrowIfCancellationRequested();
                    m_strings.Add(str);
                }

                if(position == 0)
                {
                    // Kept only after a read from offset 0, the one case where the reader has seen
                    // the start of the file.
                    m_encoding = ((StreamReader)txtReader).CurrentEncoding;
                }

                // The reader has consumed the stream to its end, so this is the file length at the
                // time of reading.
                position = fileStream.Position;

                success = true;
            }
            catch (Exception) { }

            txtReader.Close();
            fileStream.Close();

            return success;
        }

        /// <summary>
        /// Always starts at offset 0, so each call rereads the whole file and detects its encoding
        /// again.
        /// </summary>
        public virtual bool ReadFile(CancellationToken cancellationToken = default)
        {
            long position = 0;
            try
            {
                return ReadFile(ref position, cancellationToken);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates or truncates the file and writes each entry as one line in the stored encoding;
        /// closing the writer also closes the stream.
        /// </summary>
        private bool WriteFile(ArrayList strings)
        {
            try
            {
                m_fileStream = new FileStream(m_path, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch
            {
                return false;
            }

            StreamWriter txtWriter = null;
            try
            {
                txtWriter = new StreamWriter(m_fileStream, m_encoding);
            }
            catch
            {
                m_fileStream.Close();
                return false;
            }

            bool success = false;
            try
            {
                for (int i = 0; i < strings.Count; i++)
                    txtWriter.WriteLine(strings[i]);

                success = true;
            }
            catch (Exception) { }

            txtWriter.Close();

            return success;
        }

        /// <summary>
        /// With locked false, this replaces the file's contents. Otherwise it appends to an
        /// existing file while holding a lock on the range just past its end. It returns false if
        /// the file is missing, the lock is never taken, a write fails or the range cannot be
        /// unlocked.
        /// </summary>
        public virtual bool WriteFile(ArrayList strings, bool locked)
        {
            if(!locked)
                return WriteFile(strings);

            bool success = false;
            try
            {
                if (!File.Exists(m_path))
                    return false;

                m_fileStream = new FileStream(m_path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
                // A writer made at the end of a non-empty file writes no byte-order mark there.
                m_fileStream.Seek(0, SeekOrigin.End);
                StreamWriter txtWriter = new StreamWriter(m_fileStream, m_encoding);
                // Each line is flushed as it is written, so all of them reach the file before the
                // range is unlocked.
                txtWriter.AutoFlush = true;

                if (LockFile())
                {
                    long fileLength = 0;
                    try
                    {
                        fileLength = m_fileStream.Length;
                        m_fileStream.Seek(0, SeekOrigin.End);

                        for (int i = 0; i < strings.Count; i++)
                            txtWriter.WriteLine(strings[i]);

                        success = true;
                    }
                    catch (Exception) { }

                    try
                    {
                        // The length read right after locking is the offset where LockFile placed
                        // its lock, so the same range is released.
                        m_fileStream.Unlock(fileLength, ushort.MaxValue);
                    }
                    catch (IOException)
                    {
                        success = false;
                    }
                }
                
                txtWriter.Close();
            }
            catch (Exception)
            {
                if(m_fileStream != null)
                    m_fileStream.Close();
            }

            return success;
        }

        /// <summary>
        /// Tries to lock 65535 bytes starting at the current end of the file. On an IOException it
        /// waits 10 ms and tries again, up to 1000 times, so it gives up after at least ten seconds
        /// of waiting.
        /// </summary>
        private bool LockFile()
        {
            int numTries = 0;
            bool success = false;
            while (!success && numTries < 1000)
            {
                try
                {
                    // Lock a conceptual section of the file (65535 bytes, assuming the file is smaller than that)
                    m_fileStream.Lock(m_fileStream.Length, ushort.MaxValue);
                }
                catch (IOException IOex)
                {
                    if (IOex != null)
                    {
                        // someone else has a lock on the file already
                        numTries++;
                        System.Threading.Thread.Sleep(10);
                        continue;
                    }
                }
                success = true;
            }
            return success;
        }
    }
}
