using UnityEngine;

/*
 * The single receiver of touch input registered with cInputManager.RegisterInputReceiver. Positions
 * are in screen pixels.
 */
public interface IReceiveInput
{
    void ProcessTapDown(Vector2 position);
    void ProcessTapUp(Vector2 startPosition, Vector2 endPosition);
    void ProcessSwipe(Vector2 startPosition, Vector2 endPosition);

    // Swipes shorter than this (before DPI scaling) count as taps.
    float GetMinimumSwipeLength();
}
