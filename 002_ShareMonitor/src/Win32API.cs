using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ShareMonitor
{
    /// <summary>
    /// The Windows functions, messages and structures the monitor calls. kernel32 is named
    /// without its extension, so that Mono's global map leaves it to the library beside the exe.
    /// </summary>
    public static class Win32API
    {
        #region Messages and flags
        /// <summary>
        /// For WM_SETREDRAW, a wParam of 0 stops the window redrawing and 1 lets it redraw again.
        /// </summary>
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_COPYDATA = 0x004A;
        public const int WM_NCACTIVATE = 0x0086;
        /// <summary>
        /// GetWindowInfo sets this bit in dwWindowStatus when the window is active.
        /// </summary>
        public const uint WS_ACTIVECAPTION = 0x0001;
        #endregion

        #region Structures
        /// <summary>
        /// Payload of WM_COPYDATA, declared as the add-in declares it.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Structs are sequential by default, so this follows declaration order. In a 64-bit
            /// process, 4 bytes of padding after cbData put lpData on an 8-byte boundary.
            /// </summary>
            public IntPtr dwData;

            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// A central and local file pair from the add-in, declared exactly as the add-in declares
        /// it, since the WM_COPYDATA payload is read with this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LinkInfo
        {
            /// <summary>
            /// CharSet.Auto makes these strings Unicode on Windows, so each field is 512 bytes and
            /// holds at most 255 characters plus the terminating null; longer strings are cut. With
            /// m_status marshalled as a 4-byte BOOL, the struct is 1540 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_centralFilePath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_localFilePath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string m_formGuid;

            /// <summary>
            /// True asks the monitor to add the entry and false asks it to remove it.
            /// </summary>
            public bool m_status;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// GetWindowInfo expects cbSize to hold the struct size, which is 60 bytes here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWINFO
        {
            public uint cbSize;
            public RECT rcWindow;
            public RECT rcClient;
            public uint dwStyle;
            public uint dwExStyle;
            public uint dwWindowStatus;
            public uint cxWindowBorders;
            public uint cyWindowBorders;
            public ushort atomWindowType;
            public ushort wCreatorVersion;
        }

        /// <summary>
        /// The two halves of a 100-nanosecond count; the full value is ((ulong)dwHighDateTime
        /// &lt;&lt; 32) | dwLowDateTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _FILETIME
        {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct _MEMORYSTATUSEX
        {
            /// <summary>
            /// dwLength must be set to 64, the struct size, before GlobalMemoryStatusEx is called,
            /// or the call fails.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        /// <summary>
        /// The SIZE_T fields are read as 64-bit numbers (a 64-bit process).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _PERFORMANCE_INFORMATION
        {
            /// <summary>
            /// With 4 bytes of padding after cb and 4 at the end, the struct is 104 bytes. Both cb
            /// and the cb argument of GetPerformanceInfo take that size.
            /// </summary>
            public uint cb;
            public ulong CommitTotal;
            public ulong CommitLimit;
            public ulong CommitPeak;
            public ulong PhysicalTotal;
            public ulong PhysicalAvailable;
            public ulong SystemCache;
            public ulong KernelTotal;
            public ulong KernelPaged;
            public ulong KernelNonpaged;
            public ulong PageSize;
            public uint HandleCount;
            public uint ProcessCount;
            public uint ThreadCount;
        }

        /// <summary>
        /// The address fields are read as 64-bit numbers (a 64-bit process).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public ulong lpMinimumApplicationAddress;
            public ulong lpMaximumApplicationAddress;
            public ulong dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }
        #endregion

        #region user32
        /// <summary>
        /// EnumWindows calls back only before it returns, so the delegate needs to stay referenced
        /// just for the length of the call.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// With no CharSet given, the marshaller uses Ansi, so string calls such as FindWindow,
        /// GetWindowText and RegisterWindowMessage bind to their A versions.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("User32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("User32.dll")]
        public static extern bool GetWindowInfo(IntPtr hwnd, out WINDOWINFO pwi);

        [DllImport("User32.dll")]
        public static extern int RegisterWindowMessage(string lpString);

        [DllImport("User32.dll")]
        public static extern bool SendNotifyMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("User32.dll")]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        [DllImport("User32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImport("User32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion

        #region kernel32, psapi, wininet
        [DllImport("kernel32")]
        public static extern bool GetSystemTimes(ref _FILETIME lpIdleTime, ref _FILETIME lpKernelTime, ref _FILETIME lpUserTime);

        [DllImport("kernel32")]
        public static extern bool GlobalMemoryStatusEx(ref _MEMORYSTATUSEX lpBuffer);

        [DllImport("kernel32")]
        public static extern void GetSystemInfo(ref _SYSTEM_INFO lpSystemInfo);

        [DllImport("psapi.dll")]
        public static extern bool GetPerformanceInfo(ref _PERFORMANCE_INFORMATION pPerformanceInformation, uint cb);

        [DllImport("wininet.dll")]
        public static extern int InternetGetConnectedState(ref int lpdwFlags, int dwReserved);
        #endregion
    }
}
