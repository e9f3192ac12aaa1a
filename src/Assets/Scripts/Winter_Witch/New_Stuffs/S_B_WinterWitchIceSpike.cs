/*
 * Ice spike that is switched off instead of destroyed, so it can be enabled again. Each enable
 * pushes it along its local down axis and restores the sprite and collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_B_WinterWitchIceSpike : S_Bullet
{
    [SerializeField] private Rigidbody2D thisRigidBody2D;
    [SerializeField] private SpriteRenderer iceSprite;
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private float bulletSpeed = 2f;
    [SerializeField] private CapsuleCollider2D capsuleCollider;

    private void OnEnable()
    {
        thisRigidBody2D.AddForce(transform.up * -1 * bulletSpeed);
        iceSprite.enabled = true;
        capsuleCollider.enabled = true;
    }

    IEnumerator FinishParticle()
    {
        // The collider goes off first, so the fading spike triggers no more hits while its
        // particles play; deactivation waits for them to finish.
        capsuleCollider.enabled = false;
        iceSprite.enabled = false;
        particle.Play();
        while (particle.isPlaying)
        {
            yield return null;
        }
        gameObject.SetActive(false);
    }

    protected override void OnHitOffScreenDestroyer()
    {
        gameObject.SetActive(false);
    }

    protected override void OnHitByPlayerBullet(S_Bullet _bullet)
    {
        StartCoroutine(FinishParticle());
    }

    protected override void OnHitUnit(S_Unit _unit)
    {
        _unit.TakeDamage(shotDamage);
        gameObject.SetActive(false);
    }
}
