/// <summary>
/// Three ints, kept in the save data (so it must stay [Serializable]). The sponsor challenges use
/// x = challenge index, y = progress, z = progress last shown.
/// </summary>
[System.Serializable]
public struct Point3 {
    public int x, y, z;

    public Point3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
}
