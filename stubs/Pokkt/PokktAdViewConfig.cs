// Stand-in for the Pokkt ad SDK: how its ads are shown.
namespace Pokkt.Models {
  public class PokktAdViewConfig {
    public bool ShouldAllowSkip { get; set; }
    public int DefaultSkipTime { get; set; }
  }
}
