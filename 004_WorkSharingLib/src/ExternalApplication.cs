/*
 * Reports which workshared Revit documents are open in this session to an external monitor window,
 * using one WM_COPYDATA message for each add or removal. The open, close, save and save-as events
 * build LinkInfo records and keep them in m_infoListTotal. Each record holds the central path, the
 * local path when the document is not the central itself, and this session's form title. RevitDoc
 * snapshots of the same documents are kept in m_revitDocList. On save and save-as, the refreshed
 * snapshots are compared with the stored records to find the record whose paths changed, which is
 * then withdrawn or replaced. A hidden form lets the monitor ask for every record to be sent
 * again.
 */
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace WorkSharingLib
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]

    public class ExternalApplication : IExternalApplication
    {
        /// <summary>
        /// Managed mirror of the Win32 NETRESOURCE record. Field order and sequential layout must
        /// match it, because GetRemotePath reads entries straight out of the enumeration buffer and
        /// uses this type's marshaled size as the stride.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class NetResource
        {
            public uint Scope;
            public uint RType;
            public uint Display;
            public uint Usage;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string LocalName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string RemoteName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string Comment;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string Provider;
        }

        /// <summary>
        /// Payload descriptor for WM_COPYDATA: cbData is the byte count, lpData points at the
        /// marshaled LinkInfo, and dwData is sent as zero.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;

            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// The record sent to the monitor. Its strings are marshaled inline as fixed 256-character
        /// buffers, so every message has the same size and longer paths are truncated. Records
        /// compare by default struct equality over all fields, which is what lets List.Remove and
        /// Contains find a record rebuilt from a document.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LinkInfo
        {

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_centralFilePath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_localFilePath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_formGuid;
            
            /// <summary>
            /// Set to true for an add and false for a removal just before sending; stored records
            /// keep true.
            /// </summary>
            public bool m_status;
            
        }
        /// <summary>
        /// Title of the hidden form, copied at startup and placed in every record so the monitor
        /// can tell which session sent it.
        /// </summary>
        private static string formText = String.Empty;

        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, // handle to destination window 
            int Msg, // message 
            int wParam, // first message parameter 
            ref COPYDATASTRUCT lParam // second message parameter 
        );

        [DllImport("User32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        
        private InvisibleForm m_invisibleForm;

        /// <summary>
        /// Windows message id for passing a data block to another window; the receiver holds the
        /// data only during the synchronous SendMessage call.
        /// </summary>
        const int WM_COPYDATA = 0x004A;
        private bool m_isLocalSaveAsLocal;
        /// <summary>
        /// Win32 code returned by WNetEnumResource when the enumeration is exhausted.
        /// </summary>
        private readonly int ERROR_NO_MORE_ITEMS = 259;
        /// <summary>
        /// Byte size of the buffer reused for each WNetEnumResource batch.
        /// </summary>
        private readonly int MEMORY_SIZE = 16300;
        /// <summary>
        /// Records announced to the monitor. A document's record must be removed with the same
        /// field values it was added with.
        /// </summary>
        private IList<LinkInfo> m_infoListTotal = new List<LinkInfo>();
        /// <summary>
        /// Snapshots of tracked documents, matched by the wrapped Document through RevitDoc.Equals.
        /// </summary>
        private IList<RevitDoc> m_revitDocList = new List<RevitDoc>();
        /// <summary>
        /// Win32 scope, type and usage values that enumerate currently connected resources of any
        /// type.
        /// </summary>
        private readonly uint RESOURCE_CONNECTED = 0x00000001;
        private readonly uint RESOURCETYPE_ANY = 0x00000000;
        private readonly uint RESOURCEUSAGE_CONNECTABLE = 0x00000001;
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetOpenEnum(uint scope,
                                               uint type,
                                               uint usage,
                                               [In] NetResource rsc,
                                               out IntPtr handle);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetEnumResource(IntPtr handle,
                                                   ref int count,
                                                   IntPtr buffer,
                                                   ref int size);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetCloseEnum(IntPtr handle);

        /// <summary>
        /// Hooks the document events and creates the hidden message window. The form is placed at
        /// the far corner of the working area with zero opacity. It is shown so that it gets a
        /// window handle the monitor can find and message.
        /// </summary>
        public Result OnStartup(UIControlledApplication uiApplication)
        {
            var controll = uiApplication.ControlledApplication;
            controll.DocumentOpened += DocumentOpened;
            controll.DocumentClosing += DocumentClosing;
            controll.DocumentSaved += DocumentSaved;
            controll.DocumentSavedAs += DocumentSavedAs;
            m_invisibleForm = new InvisibleForm();

            Size size = SystemInformation.WorkingArea.Size;

            m_invisibleForm.SetDesktopLocation(size.Width, size.Height);
           
            m_invisibleForm.SendMessageHandle += InvisibleForm_SendMessageHandle;

            m_invisibleForm.Show();
            formText = m_invisibleForm.Text;
            return Result.Succeeded;


        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // Sends a removal for every record still listed, so the monitor drops this session's
            // documents before the list is cleared.
            InvisibleForm_SendMessageHandle(false);
            m_infoListTotal.Clear();
            m_invisibleForm.Dispose();
            return Result.Succeeded;
        }

        /// <summary>
        /// Tracks a workshared document as it opens. Documents whose active view cannot be read, or
        /// that report no central path, are skipped. When the opened path equals the central path
        /// (after network-drive resolution), the record carries only the central path; otherwise it
        /// also gets the local path. The record and snapshot are stored and an add is sent.
        /// </summary>
        public void DocumentOpened(object obj, DocumentOpenedEventArgs eArgs)
        {
            Document doc = eArgs.Document;

            if (null == doc)
            {
                return;
            }
            if (doc.IsWorkshared)
            {
                try
                {
                    // Reading the active view's id throws when there is no usable active view,
                    // which is the skip condition; the value itself is unused.
                    var tmp = doc.ActiveView.UniqueId;
                }
                catch (Exception)
                {
                    return;
                }
                var revitDoc = new RevitDoc(doc);
                if (string.Empty == revitDoc.WorksharingCentralFilename)
                {
                    return;
                }
                LinkInfo linkInfo = InitializeLinkInfo();
                linkInfo.m_centralFilePath = revitDoc.WorksharingCentralFilename;
                if (ComparePath(revitDoc.PathName, revitDoc.WorksharingCentralFilename) )
                {                    
                    m_infoListTotal.Add(linkInfo);
                    SendMessageToMonitor(true, linkInfo);
                }
                else
                {                    
                    linkInfo.m_localFilePath = revitDoc.PathName;
                    m_infoListTotal.Add(linkInfo);
                    SendMessageToMonitor(true, linkInfo);
                }

                m_revitDocList.Add(revitDoc);
            }
        }

        /// <summary>
        /// Builds the same record DocumentOpened built, so Remove finds the stored entry by value.
        /// It then drops that entry and the snapshot and sends a removal. Documents without a
        /// readable active view are ignored, as on open.
        /// </summary>
        public void DocumentClosing(object obj, DocumentClosingEventArgs eArgs)
        {
            Document doc = eArgs.Document;
            if (doc.IsWorkshared)
            {
                try
                {
                    var tmp = doc.ActiveView.UniqueId;
                }
                catch (Exception)
                {
                    return;
                }
                var revitDoc = new RevitDoc(doc);
                LinkInfo status = InitializeLinkInfo();
                status.m_centralFilePath = revitDoc.WorksharingCentralFilename;
                if (!ComparePath(revitDoc.PathName, revitDoc.WorksharingCentralFilename) )
                {                    
                    status.m_localFilePath = revitDoc.PathName;
                }
                m_infoListTotal.Remove(status);
                m_revitDocList.Remove(revitDoc);
                SendMessageToMonitor(false, status);


            }
        }

        /// <summary>
        /// Handles a save that may change paths. After the stored snapshot is refreshed,
        /// CompareLinkInfo yields any stored record that no longer matches a snapshot. If none
        /// differs and the document is not yet tracked (CompareDoc returns a filled record), the
        /// document is added and announced. If a stale record is found, it and the snapshot are
        /// removed and a removal is sent.
        /// </summary>
        public void DocumentSaved(object obj, DocumentSavedEventArgs eArgs)
        {
            Document doc = eArgs.Document;
            if (doc.IsWorkshared)
            {
                RevitDoc revitDoc = new RevitDoc(doc);
                RefreshRevitList(revitDoc);

                LinkInfo linkInfo = CompareLinkInfo();
                if (string.Empty == linkInfo.m_centralFilePath)
                {
                    linkInfo = CompareDoc(revitDoc);
                    if (string.Empty != linkInfo.m_centralFilePath)
                    {
                        m_infoListTotal.Add(linkInfo);
                        m_revitDocList.Add(revitDoc);
                        SendMessageToMonitor(true, linkInfo); //同管理器窗口
                        return;//避免保存一次，发一次消息
                    }

                }
                else
                {
                    m_infoListTotal.Remove(linkInfo);
                    m_revitDocList.Remove(revitDoc);
                    SendMessageToMonitor(false, linkInfo);
                }

            }
        }

        /// <summary>
        /// Like DocumentSaved, but a stale record is replaced by one built from the new paths. For
        /// example, a local copy saved as another local copy has a stale record with a local path,
        /// so the flag is set. The new path differs from the central, so no removal is sent and the
        /// new record is stored without a message. A stale record for a central, or a save onto the
        /// central path, sends a removal and then an add.
        /// </summary>
        public void DocumentSavedAs(object obj, DocumentSavedAsEventArgs eArgs)
        {
            Document doc = eArgs.Document;
            if (doc.IsWorkshared)
            {
                RevitDoc revitDoc = new RevitDoc(doc);
                RefreshRevitList(revitDoc);
               
                LinkInfo linkInfo = CompareLinkInfo();
             
                if (string.Empty == linkInfo.m_centralFilePath)
                {
                    linkInfo = CompareDoc(revitDoc);
                    if (string.Empty != linkInfo.m_centralFilePath)
                    {
                        m_infoListTotal.Add(linkInfo);
                        m_revitDocList.Add(revitDoc);
                        SendMessageToMonitor(true, linkInfo); //同管理器窗口
                        return;//避免保存一次，发一次消息
                    }

                }
                else
                {
                    m_infoListTotal.Remove(linkInfo);

                    if (string.Empty != linkInfo.m_localFilePath)
                    {

                        // The flag is cleared again on every branch below before the handler
                        // returns.
                        m_isLocalSaveAsLocal = true;

                    }

                    if (ComparePath(revitDoc.PathName, revitDoc.WorksharingCentralFilename) ||
                        m_isLocalSaveAsLocal == false)
                    {
                        SendMessageToMonitor(false, linkInfo);
                        m_isLocalSaveAsLocal = false;
                    }

                    linkInfo.m_centralFilePath = revitDoc.WorksharingCentralFilename;

                    if (!ComparePath(revitDoc.PathName, revitDoc.WorksharingCentralFilename))
                    {

                        linkInfo.m_localFilePath = revitDoc.PathName;
                        if (m_isLocalSaveAsLocal)
                        {
                            m_infoListTotal.Add(linkInfo);
                            m_isLocalSaveAsLocal = false;
                            return;
                        }
                    }
                    else
                    {
                        linkInfo.m_localFilePath = string.Empty;
                    }
                    m_infoListTotal.Add(linkInfo);
                    SendMessageToMonitor(true, linkInfo);
                }

            }
        }

        /// <summary>
        /// Template record with empty paths, this session's form title and status true, so records
        /// built anywhere compare equal when their paths match.
        /// </summary>
        private LinkInfo InitializeLinkInfo()
        {
            LinkInfo linkInfo = new LinkInfo
            {
                m_centralFilePath = String.Empty,
                m_localFilePath =String.Empty,
                m_formGuid = formText,
                m_status = true
            };
            return linkInfo;
        }
       
        /// <summary>
        /// Event target for the monitor's restart request and for shutdown; replays every stored
        /// record as an add or a removal.
        /// </summary>
        private void InvisibleForm_SendMessageHandle(bool isAdd)
        {
            foreach (LinkInfo linkInfo in m_infoListTotal)
            {
                 SendMessageToMonitor(isAdd, linkInfo);

            }
        }
        
        /// <summary>
        /// Sends one record to the monitor window found by its exact title, and sends nothing if no
        /// such window exists. The struct is marshaled into a pinned byte array whose address goes
        /// into COPYDATASTRUCT. SendMessage blocks until the receiver returns, so freeing the pin
        /// afterwards keeps the buffer valid for the whole call.
        /// </summary>
        private void SendMessageToMonitor(bool isAdd, LinkInfo linkInfo)
        {
            
            int hWnd;
            //使用FindWindow根据窗体标题查找相应的窗体句柄
            hWnd =FindWindow(null, "Worksharing Monitor for Autodesk Revit 2027");
            if (hWnd != 0)
            {
                linkInfo.m_status = isAdd;
                COPYDATASTRUCT cds;
                cds.dwData = (IntPtr)0;
                //设置要传递的结构体
                int size = Marshal.SizeOf(typeof(LinkInfo));
                cds.cbData = size;
                byte[] bytes = new byte[size];
                GCHandle gch = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                IntPtr structPointer = gch.AddrOfPinnedObject();

                Marshal.StructureToPtr(linkInfo, structPointer, true);
                cds.lpData = structPointer;
                SendMessage(hWnd, WM_COPYDATA, 0, ref cds);
                gch.Free();
            }
        }

        /// <summary>
        /// Returns an empty-path record when the document is already in m_revitDocList, and
        /// otherwise a record built from its current paths. Callers test m_centralFilePath for
        /// empty to tell the two apart.
        /// </summary>
        private LinkInfo CompareDoc(RevitDoc doc)
        {
            LinkInfo linkInfo;
            foreach (RevitDoc revitDoc in m_revitDocList)
            {
                
                if (doc.Equals(revitDoc))
                {

                    return InitializeLinkInfo();
                }
            }
            linkInfo = InitializeLinkInfo();
            linkInfo.m_centralFilePath = doc.WorksharingCentralFilename;
            if (!ComparePath(doc.PathName, doc.WorksharingCentralFilename))
            {

                linkInfo.m_localFilePath = doc.PathName;
            }
            return linkInfo;
        }

        /// <summary>
        /// Finds the stored record whose paths no longer match any snapshot. Expected records are
        /// built from the current snapshots. Each stored record that matches one removes that one
        /// from the expected list; each that does not becomes the result. Example: stored {C, L1}
        /// while the snapshot now gives {C, L2}, so {C, L1} is unmatched and returned. With several
        /// unmatched records the last one wins; with none, the empty template is returned.
        /// </summary>
        private LinkInfo CompareLinkInfo()
        {
            IList<LinkInfo> tmpInfos = new List<LinkInfo>();
            foreach (RevitDoc doc in m_revitDocList)
            {
                LinkInfo tmpInfo = InitializeLinkInfo();
              
                if (ComparePath(doc.PathName, doc.WorksharingCentralFilename) )
                {

                    tmpInfo.m_centralFilePath = doc.WorksharingCentralFilename;
                    tmpInfos.Add(tmpInfo);
                    continue;
                }
                tmpInfo.m_centralFilePath = doc.WorksharingCentralFilename;
                tmpInfo.m_localFilePath = doc.PathName;
                tmpInfos.Add(tmpInfo);
                
            }
            LinkInfo different = InitializeLinkInfo();
            foreach (LinkInfo tmpInfo in m_infoListTotal)
            {
                if (tmpInfos.Contains(tmpInfo))
                {
                    tmpInfos.Remove(tmpInfo);
                }
                else
                {
                    different = tmpInfo;
                }
               
            }

            return different;

        }

        /// <summary>
        /// True when the document path refers to the central file. Both paths are lowercased, and
        /// for a path on a mapped network drive, the drive is stripped from the path and the
        /// share's UNC root from the central name. Example: with Z: mapped to \\srv\share,
        /// Z:\proj\a.rvt and \\srv\share\proj\a.rvt both become \proj\a.rvt. Any failure, including
        /// Replace throwing when no remote name was found, falls back to the original strings. The
        /// final compare ignores case.
        /// </summary>
        private bool ComparePath(string pathName, string worksharingFileName)
        {
            string lowerPath = pathName.ToLower();
            string lowerWorksharingFile = worksharingFileName.ToLower();
            if (System.IO.Path.IsPathRooted(lowerPath) && char.IsLetter(lowerPath, 0))
            {
                try
                {
                    System.IO.DriveInfo drive = new System.IO.DriveInfo(lowerPath);
                    if (System.IO.DriveType.Network == drive.DriveType)
                    {
                        //路径在网络服务器上
                        string driveChar =
                            drive.Name.TrimEnd(System.IO.Path.DirectorySeparatorChar).ToLower();
                        string remote = GetRemotePath(driveChar);
                        lowerPath = lowerPath.Replace(driveChar, string.Empty);
                        lowerWorksharingFile = lowerWorksharingFile.Replace(remote, string.Empty);

                    }
                }
                catch (Exception)
                {

                    lowerPath = pathName;
                    lowerWorksharingFile = worksharingFileName;
                }
            }

            if (string.Compare(lowerPath, lowerWorksharingFile, true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the UNC name of a mapped drive such as "z:" by enumerating connected network
        /// resources in batches. Returns it lowercased, or an empty string if the enumeration
        /// cannot be opened or no entry matches.
        /// </summary>
        private string GetRemotePath(string localName)
        {
            string remoteName = string.Empty;
            int result;
            IntPtr handle = IntPtr.Zero;
            result = WNetOpenEnum(RESOURCE_CONNECTED, RESOURCETYPE_ANY, RESOURCEUSAGE_CONNECTABLE, null, out handle);
            if (result != 0)
            {
                return string.Empty;
            }
            int num = 0, size = MEMORY_SIZE;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Type type = typeof(NetResource);
            int offset = Marshal.SizeOf(type);
            NetResource netResource = null;
            long ptr = 0;
            while (true)
            {
                // -1 asks for as many entries as fit; size is reset for each batch because the
                // call may overwrite it.
                num = -1;
                size = MEMORY_SIZE;
                result = WNetEnumResource(handle, ref num, buffer, ref size);
                // Proceeds only on success with at least one entry; ERROR_NO_MORE_ITEMS or any
                // error ends the loop.
                if (ERROR_NO_MORE_ITEMS > result && 0 == result && 1 <= num)
                {
                    ptr = (long)buffer;
                    for (int i = 0; i < num; i++)
                    {
                        // Entries lie back to back at the start of the buffer, and their strings
                        // point into the same buffer, so they are read before it is freed.
                        netResource = (NetResource)Marshal.PtrToStructure((IntPtr)ptr, type);
                        if (null != netResource && null != netResource.RemoteName && string.Compare(netResource.LocalName, localName, true) == 0)
                        {
                            remoteName = netResource.RemoteName.ToLower();
                            // Ends the scan of this batch only; the outer loop keeps requesting
                            // batches until the enumeration stops.
                            break;
                        }
                        else
                        {
                            ptr += offset;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            Marshal.FreeHGlobal(buffer);
            WNetCloseEnum(handle);
            return remoteName;
        }
    
        /// <summary>
        /// Replaces the stored snapshot for the same Document with a fresh one, so later
        /// comparisons see paths changed by a save. Does nothing for untracked documents.
        /// </summary>
        private void RefreshRevitList(RevitDoc doc)
        {
            int i = m_revitDocList.IndexOf(doc);
            if (-1 != i)
            {
                m_revitDocList[i] = new RevitDoc(doc.Doc);
            }
        }
    }

}
