/*
 * Mirrors a native wide string as an opaque 32-byte value and copies one into another through a
 * native copy constructor.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 32)]
  [UnsafeValueType]
  public struct wstring
  {
    private long _storage;

    [SpecialName]
    public static unsafe void MarshalCopy(wstring* destination, wstring* source)
    {
      // A null destination turns the copy into a no-op.
      if (destination == null)
        return;
      Module1.CopyConstruct(destination, source);
    }
  }
}
