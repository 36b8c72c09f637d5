/*
 * Implemented by objects that read values from cTweakablesManager. The manager calls
 * UpdateTweakables when a listener registers and again whenever the remote values change.
 */
public interface ITweakable
{
    void UpdateTweakables();
}
