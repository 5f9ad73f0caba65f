/*
 * Holds descriptive values for a point-cloud model: saving mode, point count, elevation range,
 * name and path. The numeric properties store whatever is assigned. Name and Path ignore null,
 * keeping their previous value, and otherwise store a fresh string built from the given
 * characters. Disposing releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudModel
{
  public class CManagedModel : IDisposable
  {
    private int m_automatic_saving_mode;
    private uint m_points_number;
    private double m_min_elevation;
    private double m_max_elevation;
    private string m_pName;
    private string m_pPath;

    public CManagedModel()
    {
    }

    private void InternalDispose()
    {
    }

    public int AutomaticSavedBPC
    {
      get
      {
        return this.m_automatic_saving_mode;
      }
      set
      {
        this.m_automatic_saving_mode = value;
      }
    }

    public uint PointsNum
    {
      get
      {
        return this.m_points_number;
      }
      set
      {
        this.m_points_number = value;
      }
    }

    public double MinElev
    {
      get
      {
        return this.m_min_elevation;
      }
      set
      {
        this.m_min_elevation = value;
      }
    }

    public double MaxElev
    {
      get
      {
        return this.m_max_elevation;
      }
      set
      {
        this.m_max_elevation = value;
      }
    }

    public string Name
    {
      get
      {
        return this.m_pName;
      }
      set
      {
        // A null assignment is ignored, so the getter returns null only until the first non-null
        // value is set.
        if (value != null)
          this.m_pName = new string(value.ToCharArray());
        GC.KeepAlive(this);
      }
    }

    public string Path
    {
      get
      {
        return this.m_pPath;
      }
      set
      {
        // Same rule as Name: null keeps the previous path, and any other value is stored as a new
        // copy of its characters.
        if (value != null)
          this.m_pPath = new string(value.ToCharArray());
        GC.KeepAlive(this);
      }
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
      GC.KeepAlive(this);
    }
  }
}
