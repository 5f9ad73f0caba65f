using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Holds the address of the reader program's file name, in ANSI characters.
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
[UnsafeValueType]
public struct PCFormat_Manager
{
  private long _storage;
}
