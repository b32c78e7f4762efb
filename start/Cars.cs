// The data of the cars, the Pony edition's select and the settings, in its plainest form: each
// car's own body and wheels and a place for a part of each kind, the parts all cars share for
// customization (a body in two colours, a cap and a top hat, priced by the config) with the
// customization screen, a page of the Pony select for each pony, the pony's skeleton slots and a
// tab of heads, and the settings' toggles. Parts keep the same id at every start, and each part's
// look is a blank that shows the part's name.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Code;
using Assets.Code.Cars.Customizable;
using Assets.Code.GameType;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.CarCustomization;
using com.beltelor.TLPLib.Binding;
using UnityEngine;
using UnityEngine.UI;

static partial class Program {
  static byte[] idOf(string name) => MD5.HashData(Encoding.UTF8.GetBytes(name));

  // a text in a prefab
  static Text label(Component prefab, string name, string text) {
    var label = part(prefab, name).gameObject.AddComponent<Text>();
    label.text = text;
    return label;
  }

  static B carPart<B>(string name, CarPartType type, params object[] fields) where B : CarPartBinding {
    var part = named<B>(name, fields.Concat(new object[] { "_guid", idOf(name), "_type", type }).ToArray());
    var look = Filler.prefab<CarPartSprites>(name);
    label(look, "part", name);
    EngineHost.registerResource("CarParts/" + part.guid, named<CarPartSpritesReference>(name, "_reference", look));
    return part;
  }

  static T partType<T>(string title, CarPartSelectionTab tab, params object[] fields) where T : CarPartType =>
    named<T>(title, fields.Concat(new object[] { "_partTitle", title, "_selectionTab", tab }).ToArray());

  // a toggle that shows which way it is: "NAME on" or "NAME off"
  static void toggle<A>(Transform target, string name) where A : ToggleBinding =>
    with(target.gameObject.AddComponent<A>(), "_activeWhenEnabled", new[] { label(target, name + "On", name + " on").gameObject },
      "_activeWhenDisabled", new[] { label(target, name + "Off", name + " off").gameObject });

  static void carsData(DataForGameType data) {
    var bodies = partType<BodyType>("Bodies", CarPartSelectionTab.Bodies);
    var wheels = partType<WheelType>("Wheels", CarPartSelectionTab.Wheels);
    var hats = partType<AccessoryType>("Hats", CarPartSelectionTab.Accessories, "_removable", true);
    foreach (var world in data.worlds) {
      foreach (var car in world.cars.a) with(car.sprites,
        "_defaultBody", carPart<BodyPartBinding>(car.uniqueIdentifier + " body", bodies),
        "_defaultWheels", carPart<WheelPartBinding>(car.uniqueIdentifier + " wheels", wheels),
        "_slots", new[] { with(new CarPartSlot(), "_types", new CarPartType[] { bodies, wheels, hats }, "_placement", car.sprites.transform) });
      if (world.carSelectScreenPrefab is Code.Screens.Forwarded.CarSelectScreenPony ponySelect)
        foreach (var car in world.cars.a) part((Component) get(ponySelect, "carousel"), car.uniqueIdentifier);
    }
    if (data is DataForGameTypeFKR fkr) {
      EngineHost.registerResource("CustomizableCarParts", named<CarPartGroup>("CustomizableCarParts", "_parts", new CarPartBinding[] {
        carPart<BodyPartBinding>("sports body", bodies, "_additionalColors", new ColorData[] {
          named<SingleColorData>("red", "_guid", idOf("red"), "_color", Color.red),
          named<SingleColorData>("blue", "_guid", idOf("blue"), "_color", Color.blue)
        }),
        carPart<AccessoryPartBinding>("cap", hats),
        carPart<AccessoryPartBinding>("top hat", hats, "_coinPriceMultiplier", 2f)
      }));
      some(get(fkr, "_customizableCarData"), with(new CustomizationData(), "_customizationPrefabs", named<CarCustomizationPrefabs>(
        "CarCustomization", "_screenPrefab", Filler.prefab<CarCustomizationScreen>("CarCustomization")
      )));
    }
    // the pony's skeleton (its body, head and eye) and a tab of heads, whose colour the body takes
    if (data is DataForGameTypePony ponyData) {
      var screen = ponyData.ponyScreenPrefab;
      foreach (var slot in new[] { "kunas", "galva_1", "akis_1" })
        screen.ponyAnimation.skeletonDataAsset.skeletonData.slots.Add(new Spine.SlotData { Name = slot });
      var tabs = (System.Collections.IList) get(screen, "tabsData");
      tabs.Add(Filler.fill(with(Activator.CreateInstance(tabs.GetType().GetGenericArguments()[0], true), "items",
        new System.Collections.Generic.List<PonyCustomizeScreen.ItemData> {
          new PonyCustomizeScreen.ItemData { name = "galva_1", additionalNames = new string[0], atlasRegion = "galva_1" }
        })));
    }
    var settings = data.settingsSreen.prefab;
    toggle<MusicToggle>(part(settings, "music"), "music");
    toggle<SoundToggle>(part(settings, "sound"), "sound");
    toggle<ToggleBinding>(((GameObject) get(settings, "notificationToggle")).transform, "notifications");
  }
}
