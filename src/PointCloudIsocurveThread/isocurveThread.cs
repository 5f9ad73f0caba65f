namespace PointCloudIsocurveThread
{
  /// <summary>
  /// Has no members; instances hold no state.
  /// </summary>
  public class CIsocurveThread
  {
  }
}
