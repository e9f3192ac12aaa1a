using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_O_Buzzsaw : S_Traps
{
    [SerializeField] private float movePauseInterval = 0.5f;

    // move range for our buzzsaw trap
    [SerializeField] private float moveRange = 5f;

    // how fast will the buzzsaw move
    [SerializeField] private float moveSpeed = 2f;

    // damage will dealt to player
    [SerializeField] private int damage = 1;

    // max down move
    private float moveDownPos;

    // max up move
    private float moveUpPos;
 
    private Coroutine moveUpDown;

    /// <summary>
    /// Bounds come from the starting local y: with y 2 and moveRange 5 the saw swings between 2 and
    /// -3.
    /// </summary>
    private void Start()
    {
        moveDownPos = transform.localPosition.y - moveRange;
        moveUpPos = transform.localPosition.y;
    }

    private IEnumerator IEMoveUpDown()
    {
        // will keep track where the location the object move next
        float currentMovePos = 0;
        
        // The saw starts at moveUpPos, so the first pass targets moveDownPos after a pause.
        while(true)
        {
            // when the buzzsaw is at top, we set destination at bottom with delay
            if(transform.localPosition.y >= moveUpPos)
            {
                currentMovePos = moveDownPos;
                yield return new WaitForSeconds(movePauseInterval);
            // when the buzzsaw is at bottom , we set destination at top with delay
            }else if(transform.localPosition.y <= moveDownPos)
            {
                currentMovePos = moveUpPos;
                yield return new WaitForSeconds(movePauseInterval);
            }

            // move the buzzsaw from local position to where we set
            transform.localPosition = Vector3.MoveTowards
            (
                transform.localPosition,
                new Vector3(transform.localPosition.x, currentMovePos, transform.localPosition.z),
                moveSpeed * Time.deltaTime
            );

            yield return null;

        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(damage);
    }

    protected override void OnActivateTrap()
    {
        // The null check keeps repeat activations from starting a second movement loop.
        if(moveUpDown == null)
        {
            // start buzzsaw move up and down
            moveUpDown = StartCoroutine(IEMoveUpDown());
        }
    }

}
