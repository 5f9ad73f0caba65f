/*
 * Declares an empty class with no members, state or behavior.
 */
namespace PointCloudTriangulatorThread
{
  public class CTriangulatorThread
  {
  }
}
