using UnityEngine;

/// <summary>
/// Level object. Usually forest decorations or floating platform.
/// Each different level object will have both control & levelObjectType.
/// There is a manual setting in the scene hierarchy.
/// </summary>
public class S_LevelObject : MonoBehaviour
{
    public ControlType controlType;
    public LevelObjectType levelObjectType;
}
