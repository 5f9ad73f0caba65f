/*
 * Disposing calls a native routine that deallocates the triangulator. The instance holds no state
 * of its own, so disposing any instance makes the same call.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudTriangulator
{
  public class CTriangulator : IDisposable
  {
    public CTriangulator()
    {
    }

    private void InternalDispose()
    {
      Module1.DeallocateMgdTriangulator();
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        this.InternalDispose();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
