namespace Assets.Textures.Props.Zombie_Race.miniScripts.Health_manager {
  /// <summary>
  /// The player's health in a level that has one: the hp left, and whether a hit was taken since
  /// the health component last looked. The level's first health component creates it.
  /// </summary>
  public class HealthManager {
    public static HealthManager cur { get; private set; }

    public static void Init(int hp) => cur = new HealthManager(hp);

    public int health;
    public bool hit;

    HealthManager(int health) { this.health = health; }

    public override string ToString() => $"{nameof(HealthManager)}({nameof(health)}: {health}, {nameof(hit)}: {hit})";
  }
}
