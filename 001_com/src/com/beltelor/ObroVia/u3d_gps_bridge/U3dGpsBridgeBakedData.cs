namespace com.beltelor.ObroVia.u3d_gps_bridge {
  /// <summary>Which Google Play games services the build uses.</summary>
  public class U3dGpsBridgeBakedData {
    public readonly bool leaderboards;
    public readonly bool achievements;

    public U3dGpsBridgeBakedData(bool leaderboards, bool achievements) {
      this.leaderboards = leaderboards;
      this.achievements = achievements;
    }
  }
}
