/// <summary>
/// Which way a keyboard key is checked. The game's files only name it (in aliases that they do not
/// use), so it has no values.
/// </summary>
public enum KeyboardCheckDirection {}
