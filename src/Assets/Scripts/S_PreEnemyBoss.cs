/*
 * Slides a pre-boss object left toward a set viewport x (0.85 by default), then plays its intro
 * animation. The completion action stored at init is called from MoveOnToNextStep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_PreEnemyBoss : MonoBehaviour
{
    [SerializeField]
    private float viewportXToGo = 0.85f;
    private float lerpPrecision = 0.2f;
    private float lerpTime = 3;
    [SerializeField]
    private Animator anim;

    public void InitializePreEnemyBoss(System.Action _onCompleteAction)
    {
        completeAction = _onCompleteAction;
        StartCoroutine(OnBossAppear());
    }

    private System.Action completeAction;

    private IEnumerator OnBossAppear()
    {
        var camDistance  = (transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(viewportXToGo, 0)).x);
        // The world x distance to the viewport point is subtracted from the local x to give the
        // target.
        var lerpToPos = transform.localPosition.x - camDistance;

        // Each frame, Lerp covers lerpTime × deltaTime of the remaining gap, about 5% at 60 fps,
        // so the object never reaches the target exactly and stops within 0.2 units. If the target
        // lies to the right, the loop exits at once.
        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, lerpToPos, lerpTime * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);
            yield return null;
        }
        anim.Play("PreLevel8");
    }
    private void MoveOnToNextStep()
    {
        if( completeAction != null )
            completeAction();
    }

    private void PlayFlashEffect()
    {
        anim.Play("Lv8PreBoss_FlashEffect");
    }
    private void DestroyGameObj()
    {
        Destroy(this.gameObject);
    }
}
