using PointCloudIsocurveThread;

namespace PointCloudIsocurveThread
{
  public class CIsocurveThread
  {
  }
}
