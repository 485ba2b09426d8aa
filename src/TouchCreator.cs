using UnityEngine;

/// <summary>
/// Builds a Touch from its parts; TouchSimulator keeps one to turn the mouse into a touch.
/// </summary>
public class TouchCreator
{
    public TouchPhase phase;
    public Vector2 deltaPosition;
    public Vector2 position;
    public int fingerId;

    public Touch Create()
    {
        return new Touch { phase = phase, deltaPosition = deltaPosition, position = position, fingerId = fingerId };
    }
}
