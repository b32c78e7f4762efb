/// <summary>
/// Loot that the player gets. The game's files only name it (in aliases that they
/// do not use), so it has no members.
/// </summary>
public struct Loot {}
