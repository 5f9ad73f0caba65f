/*
 * Copies a managed string into a native wide string through a temporary unmanaged UTF-16 buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PCLStringUtilMgd
{
  public class CDUtilMgd
  {
    public static unsafe void GetStringFromMgdString(string mgdString, std.wstring* pUmgString)
    {
      var p = (char*)Marshal.StringToHGlobalUni(mgdString).ToPointer();
      Module1.FromCStr(pUmgString, p);
      // The buffer is freed right after the call, so it lives only for the FromCStr copy.
      Marshal.FreeHGlobal(new IntPtr(p));
    }
  }
}
