/*
 * Declares an empty class with no members, state or behavior.
 */
namespace PointCloudClearance
{
  public class CClearance
  {
  }
}
