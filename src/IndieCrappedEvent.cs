using UnityEngine;

/// <summary>
/// A tap smashed a character; Transform is the character's.
/// </summary>
public class IndieCrappedEvent
{
    public Transform Transform;

    public IndieCrappedEvent(Transform transform)
    {
        Transform = transform;
    }
}
