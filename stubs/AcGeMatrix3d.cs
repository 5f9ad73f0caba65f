// Stand-in for the CAD host's native AcGeMatrix3d (a 4x4 matrix of doubles, 128 bytes).
// The host is not rebuilt here: this only gives the type its size so that CSetter builds and runs.
using System.Runtime.InteropServices;

/// <summary>
/// Empty here, while the host's AcGeMatrix3d has entries that can be read.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
public struct AcGeMatrix3d
{
}
