/*
 * Declares native user32 and gdi32 entry points for reading screen pixels: window handles and
 * rectangles, device contexts, compatible bitmaps and BitBlt copies. Some handles are typed IntPtr
 * and others int, so callers convert between the two types when chaining these calls.
 */
using System;
using System.Runtime.InteropServices;

namespace ScreenCapture
{
  class User32
  {
    //Desktop Root Window
    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern IntPtr GetDesktopWindow ();

    /// <summary>
    /// A DC obtained here is handed back through ReleaseDC with the same window handle.
    /// </summary>
    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern int GetWindowDC (int hWnd);

    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern int ReleaseDC (int hWnd, int hDC);

    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern bool GetWindowRect (IntPtr hWnd, ref RECT rect);
      
    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern IntPtr GetWindow (IntPtr hWnd, uint uCmd);

    [DllImport ("User32.dll", CharSet=CharSet.Auto)]
    public static extern bool IsWindowVisible (IntPtr hWnd);

    /// <summary>
    /// The fields follow the native RECT order of left, top, right and bottom, which the ref
    /// parameter of GetWindowRect depends on.
    /// </summary>
    public struct RECT
    {
      public int left;           
      public int top;            
      public int right;          
      public int bottom;

      /// <summary>
      /// Right and bottom are exclusive, so left 10 and right 110 give a width of 100.
      /// </summary>
      public int Width() { return right - left; }
      public int Height () { return bottom - top; }
    };
    
    /// <summary>
    /// These are the uCmd values passed to GetWindow to pick a related window, such as the next
    /// sibling or the first child.
    /// </summary>
    public const uint GW_HWNDFIRST = 0;
    public const uint GW_HWNDLAST = 1;
    public const uint GW_HWNDNEXT = 2;
    public const uint GW_HWNDPREV = 3;
    public const uint GW_OWNER = 4;
    public const uint GW_CHILD = 5;
    public const uint GW_ENABLEDPOPUP = 6;
  }

  class GDI32
  {
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern bool BitBlt (int hdcDest, int nXDest, int nYDest,
				     int nWidth, int nHeight, int hdcSrc,
				     int nXSrc, int nYSrc, int dwRop);
	
    /// <summary>
    /// Bitmaps and DCs created through these calls are released with DeleteObject and DeleteDC.
    /// </summary>
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern int CreateCompatibleBitmap (int hdc, int nWidth,
						     int nHeight);
	
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern int CreateCompatibleDC (int hdc);
	
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern bool DeleteDC(int hdc);
	
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern bool DeleteObject(int hObject);

    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern int GetDeviceCaps(int hdc, int nIndex);
	
    /// <summary>
    /// SelectObject returns the object previously selected into the DC.
    /// </summary>
    [DllImport ("GDI32.dll", CharSet=CharSet.Auto)]	
    public static extern int SelectObject(int hdc, int hgdiobj);
  }
}
