/*
 * Holds the horizontal scroll speed settings and two flags that other code can read to choose
 * between moving and scrolling the background, and the N and M keys switch between the two modes
 * at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_HorizontalMovementController : C_GameController
{
    [SerializeField] private float horizontalScrollSpeed = 1f;
    [SerializeField] private float horizontalScrollMaxSpeed = 10f;

    [SerializeField] private bool shouldBGMove = false;
    [SerializeField] private bool shouldMove = false;

    public float GetHorizontalScrollSpeed()
    {
        return horizontalScrollSpeed;
    }

    public float GetHorizontalScrollMaxSpeed()
    {
        return horizontalScrollMaxSpeed;
    }

    public bool ShouldMove()
    {
        return shouldMove;
    }

    public bool ShouldBGMove()
    {
        return shouldBGMove;
    }

    public void SetShouldMove(bool _value)
    {
        shouldMove = _value;
    }

    void Update()
    {
        // N and M set the two flags to opposite values, so after either key only one mode is on.
        if (Input.GetKeyDown(KeyCode.N))
        {
            shouldMove = false;
            shouldBGMove = true;
        }
        else if (Input.GetKeyDown(KeyCode.M))
        {
            shouldMove = true;
            shouldBGMove = false;
        }
    }

    /// <summary>
    /// Needs no setup, so each initialization step finishes after one frame.
    /// </summary>
    public override IEnumerator InitializeController()
    {
        yield return null;
    }

    public override IEnumerator PostInitSetting()
    {
        yield return null;
    }
}
