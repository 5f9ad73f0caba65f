/*
 * Owns an optional native matrix pointer. On dispose, it deallocates the setter command and then
 * frees the matrix if one was assigned.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudSetter
{
  public class CSetter : IDisposable
  {
    /// <summary>
    /// Starts null; once set, the block is freed in InternalDispose with a size of 128 bytes.
    /// </summary>
    public unsafe AcGeMatrix3d* _cur_matrix;

    public unsafe CSetter()
    {
      this._cur_matrix = null;
    }

    private unsafe void InternalDispose()
    {
      Module1.DeallocateCmdSetter();
      // A null matrix skips the free, and resetting it to null after the free keeps a second
      // dispose from freeing the same block.
      if (this._cur_matrix == null)
        return;

      Module1.delete(this._cur_matrix, 128UL);
      this._cur_matrix = null;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.InternalDispose();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
