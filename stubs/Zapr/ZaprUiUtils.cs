// Stand-in for the Zapr ad SDK's Unity plugin: the helper that puts the game's screen back in
// order after a full screen ad. There is no screen here, so there is nothing to put back.
public class ZaprUiUtils {
  public void updateUi() {}
}
