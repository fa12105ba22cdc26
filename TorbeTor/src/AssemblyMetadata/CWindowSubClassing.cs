using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System;

namespace AssemblyMetadata
{
    /// <summary>
    /// Win32 entry points and constants for working with native windows. The constant values are
    /// written in decimal.
    /// </summary>
    internal sealed class NativeMethods
    {
        public const int GwHwndFirst = 0;
        public const int GwHwndLast = 1;
        public const int GwHwndNext = 2;
        public const int GwHwndPrev = 3;
        public const int GwOwner = 4;
        public const int GwChild = 5;
        public const int WmNcCalcSize = 131;
        public const int WmWindowPosChanging = 70;
        public const int WmPaint = 15;
        public const int SwShowNormal = 1;
        public const int WmNcCreate = 129;
        public const int WmNcPaint = 133;
        public const int WmPrint = 791;
        public const int SwShowMinimized = 2;
        public const int WmShowWindow = 24;
        public const int WmPrintClientArea = 792;
        public const int SwHide = 0;
        public const int SwShowNoActivate = 4;
        public const int MinusFourOffset = -4;

        /// <summary>
        /// A DC from GetWindowDC must be returned with ReleaseDC using the same window handle.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetWindowDC", CharSet = CharSet.Auto)]
        public static extern System.IntPtr GetWindowDC(System.IntPtr hwnd);
        [DllImport("User32.dll", EntryPoint = "ReleaseDC", CharSet = CharSet.Auto)]
        public static extern System.IntPtr ReleaseDC(System.IntPtr hwnd, System.IntPtr hDC);
        /// <summary>
        /// A DC from CreateCompatibleDC is freed with DeleteDC, not ReleaseDC.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateCompatibleDC", CharSet = CharSet.Auto)]
        public static extern System.IntPtr CreateCompatibleDC(System.IntPtr hdc);
        /// <summary>
        /// nMaxCount must not exceed the array length. The result is the number of characters
        /// copied, or 0 on failure.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        public static extern int GetClassName(System.IntPtr hWnd, char[] lpClassName, int nMaxCount);
        [DllImport("User32.dll", EntryPoint = "GetWindow", CharSet = CharSet.Auto)]
        public static extern System.IntPtr GetWindow(System.IntPtr hWnd, int uCmd);
        [DllImport("User32.dll", EntryPoint = "IsWindowVisible", CharSet = CharSet.Auto)]
        public static extern bool IsWindowVisible(System.IntPtr hWnd);
        [DllImport("user32", EntryPoint = "GetClientRect", CharSet = CharSet.Auto)]
        public static extern int GetClientRect(System.IntPtr hWnd, ref NativeMethods.NativeRect lpRect);
        /// <summary>
        /// Rectangle has the same four-int layout as RECT, so after the call Width holds right and
        /// Height holds bottom. The same applies to the other Rectangle overloads below.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetClientRect", CharSet = CharSet.Auto)]
        public static extern int GetClientRect(System.IntPtr hWnd, [In][Out] ref Rectangle lpRect);
        [DllImport("user32", EntryPoint = "MoveWindow", CharSet = CharSet.Auto)]
        public static extern bool MoveWindow(System.IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32", EntryPoint = "UpdateWindow", CharSet = CharSet.Auto)]
        public static extern bool UpdateWindow(System.IntPtr hWnd);
        [DllImport("user32", EntryPoint = "InvalidateRect", CharSet = CharSet.Auto)]
        public static extern bool InvalidateRect(System.IntPtr hWnd, ref Rectangle lpRect, bool bErase);
        [DllImport("user32", EntryPoint = "ValidateRect", CharSet = CharSet.Auto)]
        public static extern bool ValidateRect(System.IntPtr hWnd, ref Rectangle lpRect);
        [DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Auto)]
        internal static extern bool GetWindowRect(IntPtr hWnd, [In, Out] ref Rectangle lpRect);

        /// <summary>
        /// Must keep the field order left, top, right, bottom to match the native RECT.
        /// </summary>
        public struct NativeRect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Sequential layout: the field order must not change while this is passed to native code.
        /// </summary>
        public struct NativeWindowData
        {
            public IntPtr windowHandle;
            public IntPtr parentHandle;
            public int positionX;
            public int positionY;
            public int width;
            public int height;
            public uint flags;
        }

        public struct NativeWindowRecord
        {
            public NativeMethods.NativeRect Bounds;
            public NativeMethods.NativeWindowData Info;
        }
    }

    internal sealed partial class WndProcHook : System.Windows.Forms.NativeWindow
    {
        /// <summary>
        /// AssignHandle routes the existing window's messages through WndProc below until the
        /// handle is released. The window must already exist.
        /// </summary>
        public WndProcHook(System.IntPtr hWnd, bool oWndProcHandler)
        {
            base.AssignHandle(hWnd);
            m_bWindowProcHandler = oWndProcHandler;
        }

        /// <summary>
        /// When the flag is set, a nonzero result from CallWndProcHandler consumes the message and
        /// default processing is skipped. Zero passes it on.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m_bWindowProcHandler)
            {
                if (CallWndProcHandler(ref m) != 0)
                {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        public delegate int WndProcHandler(ref Message m);
        private WndProcHook.WndProcHandler m_AppProcHandler;
        private bool m_bWindowProcHandler;
    }
}
