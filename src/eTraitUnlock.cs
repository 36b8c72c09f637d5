/*
 * The trait unlocked after a map level. The map picks the line node prefab at (value - 1), so the
 * order follows its prefab list: Jump, BeastMode, Truck, Spin.
 */
public enum eTraitUnlock
{
    NONE = 0,
    Jump = 1,
    BeastMode = 2,
    Truck = 3,
    Spin = 4
}
