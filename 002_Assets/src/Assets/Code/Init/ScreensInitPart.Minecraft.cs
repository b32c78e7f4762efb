using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using Code.Blocks;
using com.beltelor.TLPLib.Functional;
using Object = UnityEngine.Object;

namespace Assets.Code.Init {
  public abstract partial class ScreensInitPart {
    /// <summary>
    /// The play UI of a mining level, whose scene holds a block grid: the mining play UI, with the
    /// game's coins and its shop in the pause panel. None for every other level.
    /// </summary>
    Option<Fn<StandardPlayUIParameters, StandardPlayUIBase.Init>> minecraftPlayUI(PlayScreen.Init play) =>
      from grid in F.opt(Object.FindObjectOfType<BlockGridManager>())
      from ui in F.opt(Object.FindObjectOfType<MinecraftPlayUI>())
      from coins in maybeCoinsModuleOpt
      from shopDialog in createShopDialog()
      select (Fn<StandardPlayUIParameters, StandardPlayUIBase.Init>) (parameters => new MinecraftPlayUI.InitMining(
        ui, parameters, grid, args.mainCamera, play, shopDialog, coins, showNoAdsButton, eventStream, iabOpt
      ));
  }
}
