using PointCloudTriangulatorThread;

namespace PointCloudTriangulatorThread
{
  public class CTriangulatorThread
  {
  }
}
