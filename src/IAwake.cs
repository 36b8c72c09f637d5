/*
 * Implemented by components that live on UI pages. The page calls OnAwake on every such component
 * when the page is created, including those on objects that are still inactive, so they can
 * register themselves before the page is first shown.
 */
public interface IAwake
{
    void OnAwake();
}
