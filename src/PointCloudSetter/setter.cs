using System;
using System.Runtime.InteropServices;

namespace PointCloudSetter
{
  public class CSetter : IDisposable
  {
    public unsafe AcGeMatrix3d* _cur_matrix;

    public unsafe CSetter()
    {
      this._cur_matrix = (AcGeMatrix3d*) null;
    }

    private unsafe void InternalDispose()
    {
      Module1.DeallocateCmdSetter();
      AcGeMatrix3d* th_ptr = this._cur_matrix;
      if (th_ptr == null)
        return;

      Module1.@delete((void*)th_ptr, 128UL);
      this._cur_matrix = (AcGeMatrix3d*) null;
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
