/// <summary>
/// Tower kinds and their three upgrade levels.
/// </summary>
public enum TowerType { BULLET, SHOCK, LASER }

public enum TowerLevel { LEVEL1, LEVEL2, LEVEL3 }
