using UnityEngine;

/// <summary>
/// Level BG Parallax scripts.
/// Once initialized in at the level manager, there to influence the parallax speed of the BG.
/// </summary>
public class S_LevelBG : MonoBehaviour
{
    [HideInInspector]
    public C_HorizontalMovementController horizontalMoveControllerInst;
    [HideInInspector]
    public float parallaxSpeedMod = 1f; //same speed as ground.

    public void Initialization(C_HorizontalMovementController _moveControlInst)
    {
        horizontalMoveControllerInst = _moveControlInst;
    }
}
