// Stand-in for the Pokkt ad SDK: the native bridge types of Pokkt.Extensions that the game's own
// platform extensions implement and hand to the SDK.
namespace Pokkt.Extensions {
  public interface PokktExtension {}

  public interface INativeExtension : PokktExtension {}

  /// <summary>The bridge to Pokkt's Android library, which is not here.</summary>
  public class AndroidExtension : INativeExtension {}
}
