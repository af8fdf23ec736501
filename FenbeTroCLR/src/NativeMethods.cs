using System;
using System.Runtime.InteropServices;

namespace FenbeTro.CLR {
   /// <summary>
   /// The user32 calls the windows use. Under Mono there is no user32, so they do nothing there.
   /// </summary>
   internal static class NativeMethods {
      /// <summary>
      /// Given to SetWindowPos, it puts the window at the bottom of the z-order.
      /// </summary>
      internal static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

      [DllImport("user32.dll", EntryPoint = "ShowScrollBar")]
      private static extern bool NativeShowScrollBar(IntPtr hWnd, int wBar, int bShow);

      [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
      private static extern bool NativeSetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

      private static readonly bool ms_mono = Type.GetType("Mono.Runtime") != null;

      internal static bool ShowScrollBar(IntPtr hWnd, int wBar, int bShow) {
         return !ms_mono && NativeShowScrollBar(hWnd, wBar, bShow);
      }

      internal static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags) {
         return !ms_mono && NativeSetWindowPos(hWnd, hWndInsertAfter, x, y, cx, cy, flags);
      }
   }
}
