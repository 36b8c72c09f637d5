/*
 * The four upgradable skills (traits). Shown to the player lower-cased with '_' as a space.
 */
public enum eTrait
{
    SPIN,
    JUMP,
    TRUCK,
    BEAST_MODE
}
