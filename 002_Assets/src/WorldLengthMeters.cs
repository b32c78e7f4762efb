/// <summary>
/// A length in a level's world, in meters. The game's files only name it (in aliases that they do
/// not use), so it has no members.
/// </summary>
public struct WorldLengthMeters {}
