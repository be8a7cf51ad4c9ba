/*
 * Declares Win32 entry points from gdi32, user32 and wininet, with the raster-operation codes and
 * a BOOL-style enum they take or return. Device contexts come in pairs: one from GetDC or
 * GetWindowDC goes back through ReleaseDC, one from CreateCompatibleDC through DeleteDC. A GDI
 * object selected into a memory DC is swapped out before DeleteObject. StretchBlt with SRCCOPY is
 * what Marquee uses to copy background into each frame.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace FreewayUltra {
    /// <summary>
    /// Static holder for the imports; it keeps no state.
    /// </summary>
    public class win32 {
        // Operators
        public enum TernaryRasterOperations : int {
            /// <summary>dest = source</summary>
            SRCCOPY = 0x00CC0020,
            /// <summary>dest = source OR dest</summary>
            SRCPAINT = 0x00EE0086,
            /// <summary>dest = source AND dest</summary>
            SRCAND = 0x008800C6,
            /// <summary>dest = source XOR dest</summary>
            SRCINVERT = 0x00660046,
            /// <summary>dest = source AND (NOT dest)</summary>
            SRCERASE = 0x00440328,
            /// <summary>dest = (NOT source)</summary>
            NOTSRCCOPY = 0x00330008,
            /// <summary>dest = (NOT src) AND (NOT dest)</summary>
            NOTSRCERASE = 0x001100A6,
            /// <summary>dest = (source AND pattern)</summary>
            MERGECOPY = 0x00C000CA,
            /// <summary>dest = (NOT source) OR dest</summary>
            MERGEPAINT = 0x00BB0226,
            /// <summary>dest = pattern</summary>
            PATCOPY = 0x00F00021,
            /// <summary>dest = DPSnoo</summary>
            PATPAINT = 0x00FB0A09,
            /// <summary>dest = pattern XOR dest</summary>
            PATINVERT = 0x005A0049,
            /// <summary>dest = (NOT dest)</summary>
            DSTINVERT = 0x00550009,
            /// <summary>dest = BLACK</summary>
            BLACKNESS = 0x00000042,
            /// <summary>dest = WHITE</summary>
            WHITENESS = 0x00FF0062,
        };

        //methods
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern Bool BitBlt(
    IntPtr hObject,
    int nXDest,
    int nYDest,
    int nWidth,
    int nHeight,
    IntPtr hObjSource,
    int nXSrc,
    int nYSrc,
    TernaryRasterOperations dwRop
    );
        /// <summary>
        /// Creates a bitmap in the colour format of the device behind the given DC; it is freed
        /// with DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hObject, int width, int height);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern Bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Returns the object previously selected into the DC, which is selected back before the
        /// new one is deleted.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true)]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        /// <summary>
        /// Deletes a DC made by CreateCompatibleDC; DCs from GetDC or GetWindowDC go to ReleaseDC
        /// instead.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern Bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Creates a memory DC compatible with the given one; IntPtr.Zero makes it compatible with
        /// the screen.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        #region DLL imports
        /// <summary>
        /// Releases a DC from GetDC or GetWindowDC; a nonzero return means it was released.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        /// <summary>
        /// Takes the window handle as an int here; the DC covers the whole window, including the
        /// non-client area.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
        public static extern IntPtr GetWindowDC(int ptr);
        
        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        public static extern int GetSystemMetrics(int nIndex);
        
        /// <summary>
        /// IntPtr.Zero yields a DC for the whole screen.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        public static extern IntPtr GetDC(IntPtr ptr);
        
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        public static extern IntPtr GetDesktopWindow();
        
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Overload that marshals lParam as a pointer to an ANSI string, for messages that carry
        /// text.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPStr)] string lParam);

        /// <summary>
        /// Returns 0 when no matching child window is found.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindowEx")]
        public static extern int FindWindowEx(int hwndParent, int hwndChildAfter, string strClassName, string strWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetParent")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);

        /// <summary>
        /// Returns the previous value at nIndex; 0 can also mean failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, int value);

        /// <summary>
        /// Only one window can be locked at a time; IntPtr.Zero unlocks it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        public static extern bool MoveWindow(int hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// Queues the message and returns without waiting for it to be handled, unlike SendMessage.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern void ShowWindow(int hwnd, int ncmdshow);

        /// <summary>
        /// Imported under the name CombineRegion; options is the combine mode, and dst must already
        /// be a region.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CombineRgn", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int CombineRegion(IntPtr dst, IntPtr src1, IntPtr src2,
            int options);

        /// <summary>
        /// The right and bottom edges are excluded from the region.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateRectRgn", CharSet = CharSet.Auto, SetLastError = true)]
        static public extern IntPtr CreateRectRgn(
            int left, int top,
            int right, int bottom);

        /// <summary>
        /// After a successful call the system owns hRgn, so the caller does not delete it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowRgn")]
        public static extern bool SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool redraw);

        /// <summary>
        /// Returns true when a connection is reported, writing connection flags to Description;
        /// ReservedValue must be 0.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        public static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Copies a source rectangle into a destination rectangle of another size, scaling it to
        /// fit.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StretchBlt")]
        public static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest,
                                             int nYOriginDest, int nWidthDest,
                                             int nHeightDest, IntPtr hdcSrc,
                                             int nXOriginSrc, int nYOriginSrc,
                                             int nWidthSrc, int nHeightSrc,
                                             TernaryRasterOperations dwRop);
        #endregion

        #region Bool Enum
        /// <summary>
        /// Mirrors Win32 BOOL for BitBlt, DeleteObject and DeleteDC, where 0 signals failure.
        /// </summary>
        public enum Bool
        {
            False = 0,
            True = 1
        }

        #endregion
    }
}
