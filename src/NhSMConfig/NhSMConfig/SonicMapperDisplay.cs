/*
 * Declares the entry points of a native display library so managed code can call them directly.
 * Each function uses the cdecl calling convention and UTF-16 strings, and returns an IntPtr that
 * is handed back unchanged because PreserveSig is true. Init returns an IntPtr, and every other
 * import except OnPaint takes an IntPtr named pgfxClient as its first argument. The library is
 * located and loaded on first use, so a missing DLL or export shows up at that call as
 * DllNotFoundException or EntryPointNotFoundException, not at startup.
 */
using System;
using System.Runtime.InteropServices;


namespace NhSMConfig
{
    public class SonicMapperDisplay
    {
        /// <summary>
        /// Resolved through the standard Windows DLL search order, which includes the application's
        /// own directory.
        /// </summary>
        private const string SMDisplayDLLName = "nhBriveriaU7CamoSMDisplayClient.dll";

        /// <summary>
        /// A bool parameter is marshalled by default as a 4-byte Win32 BOOL, so the native side
        /// receives an int that is 1 for true and 0 for false.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "Init", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr Init(bool bFitToClient);

        /// <summary>
        /// SetLastError is false on every import, so Marshal.GetLastWin32Error gives no meaningful
        /// result after these calls.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "Uninit", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr Uninit(IntPtr pgfxClient);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "Start", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr Start(IntPtr pgfxClient);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "Stop", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr Stop(IntPtr pgfxClient);


        /// <summary>
        /// OnPaint is the only import that takes no arguments at all.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "OnPaint", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr OnPaint();


        /// <summary>
        /// Window handles are passed as pointer-sized IntPtr values, and Width and Height as 32-bit
        /// ints.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetTarget", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetTarget(IntPtr pgfxClient, IntPtr hWnd, IntPtr ParenthWnd, int Width, int Height);

        /// <summary>
        /// pImageData is a raw address, so whatever buffer it points to must stay allocated, and
        /// stay pinned if it is managed memory, until the call returns.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetBackground", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetBackground(IntPtr pgfxClient, IntPtr pImageData, int Width, int Height);

        /// <summary>
        /// puWidth and puHeight are passed by reference, so the native side receives pointers and
        /// may overwrite the caller's variables. pImageData is passed as a plain address, as it is
        /// in SetBackground.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "GetCurrentImage", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr GetCurrentImage(IntPtr pgfxClient, ref int puWidth, ref int puHeight, IntPtr pImageData);

        /// <summary>
        /// puBytes is passed as a pointer to the caller's int, which the library can read and
        /// write.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "GetCurrentImageBytes", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr GetCurrentImageBytes(IntPtr pgfxClient, ref int puBytes);


        /// <summary>
        /// This setter and the two that follow pass single-precision floats, matching a native
        /// float parameter.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetPosition", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetPosition(IntPtr pgfxClient, float fXPosRatio, float fYPosRatio);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetSize", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetSize(IntPtr pgfxClient, float fSizeRatio);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetOpacity", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetOpacity(IntPtr pgfxClient, float fOpacity);

        /// <summary>
        /// SetBarModel and SetBarColor take plain 32-bit ints, so a color arrives as a single
        /// packed value.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetBarModel", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetBarModel(IntPtr pgfxClient, int uBarModel);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetBarOpacity", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetBarOpacity(IntPtr pgfxClient, float fBarOpacity);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "SetBarColor", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr SetBarColor(IntPtr pgfxClient, int uBarRGBColor);


        /// <summary>
        /// With CharSet.Unicode the string is passed as a null-terminated UTF-16 pointer that is
        /// valid only for the duration of the call. For the same reason, BestFitMapping and
        /// ThrowOnUnmappableChar have no effect on these imports.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "ApplicationSelected", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr ApplicationSelected(IntPtr pgfxClient, string szApplicationName);

        /// <summary>
        /// The two out ints are passed as pointers that the library writes through, and their
        /// values are meaningful to the caller only after the call returns.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "CaptureShortcut", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr CaptureShortcut(IntPtr pgfxClient, int uBindActionId, out int uBundoundActionId, out int uKeys);

        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "CaptureShortcutCancel", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr CaptureShortcutCancel(IntPtr pgfxClient);

        /// <summary>
        /// Takes the key value and the action id by value and returns a further id through an out
        /// int, in the same way as CaptureShortcut.
        /// </summary>
        [DllImport(SMDisplayDLLName, CallingConvention = CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "BindShortcut", ExactSpelling = false, PreserveSig = true, SetLastError = false, BestFitMapping = false, ThrowOnUnmappableChar = false)]
        public static extern IntPtr BindShortcut(IntPtr pgfxClient, int uKeys, int uBindActionId, out int uBundoundActionId);
    }
}
