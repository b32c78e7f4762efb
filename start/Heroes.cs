// The heroes' world, beside the start's own: its one level holds, besides a level's car and
// finish, the heroes' play UI (its hero select hidden till it is asked for, each hero with one
// blank attack for each of its two attack buttons, the hero car blank) and the start of a fight
// ahead of the car (`send Car OnTriggerEnter2D EventStart`).
using System.Linq;
using Assets.Code.BenTen;
using Assets.Code.GameType;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.PlayUI.Modules;
using static Assets.Code.Screens.PlayUI.Modules.LoopingAttacksModule;
using Code.Screens.Forwarded;
using UnityEngine;

static partial class Program {
  static void heroesData(DataForGameTypeFKR data, CarSelectScreenBase carSelect) {
    var heroes = world("Heroes", 1, carSelect, car("ben"));
    EngineHost.registerScene(heroes.sceneName, () => {
      buildLevelScene();
      var ui = Filler.fill(go("BenTenPlayUI").AddComponent<BenTenPlayUI>());
      var select = (BenTenHeroSelectBinding) get(ui, "heroSelectBinding");
      select.gameObject.SetActive(false);
      // a blank attack for each of the hero's two attack buttons, the melee and the ranged
      foreach (var hero in select.allHeroButtons.Select(b => b.heroPrefab.prefab)) with(hero,
        "_meleeAttacks", new[] { with(new MeleeAttackData(), "_attack", Filler.fill(hero.gameObject.AddComponent<BenTenAbilityMelee>())) },
        "_rangedAttacks", new[] { with(new BaseAttackData(), "_attack", Filler.fill(hero.gameObject.AddComponent<BenTenAbilityMelee>())) });
      var start = go("EventStart");
      start.tag = unity_setting_handles.Tags.event_start;
      start.AddComponent<Collider2D>().isTrigger = true;
      Filler.fill(start.AddComponent<BenTenEventStart>());
    });
    set(data, "_worlds", data.worlds.Append(heroes).ToArray());
  }
}
