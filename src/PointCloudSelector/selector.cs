/*
 * Disposing forwards to a native routine that deallocates the selector command. The instance
 * itself holds no state.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudSelector
{
  public class CSelector : IDisposable
  {
    public CSelector()
    {
    }

    /// <summary>
    /// Called on every Dispose, so repeated disposal repeats the native call.
    /// </summary>
    private void InternalDispose()
    {
      Module1.DeallocateCmdSelector();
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
    }
  }
}
