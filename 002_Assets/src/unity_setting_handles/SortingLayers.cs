namespace unity_setting_handles {
  /// <summary>A sorting layer of the project: its name and its id as renderers take it.</summary>
  public sealed class UnitySortingLayer {
    public readonly string name;
    public readonly int id;

    public UnitySortingLayer(string name, int id) {
      this.name = name;
      this.id = id;
    }

    public static explicit operator int(UnitySortingLayer layer) => layer.id;

    public override string ToString() => $"{nameof(UnitySortingLayer)}({name}, {id})";
  }

  /// <summary>The sorting layers set up in the project's tag manager, back to front.</summary>
  public static class SortingLayers {
    public static readonly UnitySortingLayer
      Car = new UnitySortingLayer("Car", 1),
      Foreground = new UnitySortingLayer("Foreground", 2);
  }
}
