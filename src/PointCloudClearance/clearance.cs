using CDFoundationMix;
using PointCloudClearance;

namespace PointCloudClearance
{
  public class CClearance
  {
  }
}
