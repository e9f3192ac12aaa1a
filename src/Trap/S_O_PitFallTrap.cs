/*
 * Platform trap that shakes and then falls after the player lands on it. A collision tagged Player
 * starts ShakeNDrop, which sets stepOn for dropTime seconds. While stepOn is set, the per-frame
 * update keeps scheduling Shaking, which jitters pinFallTrap around its start position. After the
 * delay the collider becomes a trigger, the platform snaps back to its start and moves toward
 * destination at speed. The trap destroys itself once the platform is at or below destination's Y,
 * and the per-frame part runs only after S_Traps activates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(BoxCollider2D))]
public class S_O_PitFallTrap : S_Traps
{
	public GameObject pinFallTrap;
	public GameObject destination;
	public float magnitude;

	public float speed;
	public float dropTime;

	public Vector3 pinFallTrapCurPosition;

	private bool stepOn;
	private bool drop;
	private bool stopShaking;

	private BoxCollider2D thisCol;

	private float shakingX;
	private float shakingY;

	private float step;

	protected override void Awake()
	{
		base.Awake();

		thisCol = GetComponent<BoxCollider2D>();
	}

	private void Start() {
		// Captured in Start, so the shake offsets and the snap-back are relative to where
		// pinFallTrap sits at scene start.
		pinFallTrapCurPosition = pinFallTrap.transform.position;
	}


	protected override void UponActivationUpdateCall()
	{
		step = speed * Time.deltaTime;

		if (stepOn == true)
        {
			// A new call is scheduled every frame while stepOn is set, each 0.1 s ahead, so after
			// the first 0.1 s the platform jitters about once per frame.
			Invoke("Shaking", 0.1f);
		}

		if (drop == true)
        {
			// Drops any Shaking calls still queued from the shaking phase so they cannot pull the
			// platform off its fall path.
			CancelInvoke("Shaking");

			if (stopShaking == true)
            {
				// Runs on the first drop frame only, removing the last random offset before the
				// fall.
				pinFallTrap.transform.position = pinFallTrapCurPosition;
				stopShaking = false;
            }


			pinFallTrap.transform.position = Vector3.MoveTowards(pinFallTrap.transform.position, destination.transform.position, step);
		}

		// This is checked every frame, not only during the drop, so a platform that starts at or
		// below destination ends the trap on its first update.
		if (pinFallTrap.transform.position.y - destination.transform.position.y <= 0)
        {
			drop = false;
			Destroy(gameObject);
        }
	}
	public void OnCollisionEnter2D(Collision2D col)
	{
		if (col.collider.tag == "Player")
		{
			StartCoroutine(ShakeNDrop());
		}
	}

    public void Shaking()
	{
		shakingX = Random.Range(-magnitude, magnitude);
		shakingY = Random.Range(-magnitude, magnitude);

		pinFallTrap.transform.position = pinFallTrapCurPosition + new Vector3(shakingX, shakingY, 0);
    }

	IEnumerator ShakeNDrop()
	{
		stepOn = true;

		yield return new WaitForSeconds(dropTime);

		// A trigger collider no longer physically blocks bodies once the drop begins.
		thisCol.isTrigger = true;

		drop = true;
		stepOn = false;
		stopShaking = true;
	}

}
