using UnityEngine;

/// <summary>
/// Level touch input: a tap (or mouse click) on the left half of the screen jumps, on the right half attacks.
/// The player reads each action once per frame.
/// </summary>
public class C_TouchInputController : MonoBehaviour
{
    public bool IsJumpPressed()
    {
        return IsTapped(true);
    }

    public bool IsAttackPressed()
    {
        return IsTapped(false);
    }

    private bool IsTapped(bool _leftHalf)
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began && IsOnLeftHalf(touch.position.x) == _leftHalf)
                    return true;
            }
            return false;
        }

        return Input.GetMouseButtonDown(0) && IsOnLeftHalf(Input.mousePosition.x) == _leftHalf;
    }

    private bool IsOnLeftHalf(float _screenX)
    {
        return _screenX < Screen.width / 2f;
    }
}
