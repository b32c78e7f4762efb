/// <summary>
/// Fixed build metadata: the game flavor value and an empty option for the promotion resource path.
/// </summary>
public static class FKRsGeneratedBuildInfo {
  public static GameFlavor flavor { get; } = GameFlavor.FKRs;
  public static com.beltelor.TLPLib.Functional.Option<string> ggPromotionResourcePath { get; } = com.beltelor.TLPLib.Functional.Option<string>.None;
}
