/*
 * Ice spike that damages non-immune players on touch. When a player bullet hits it, it hides
 * itself and plays a break particle effect one unit above its position.
 */
using UnityEngine;

public class S_O_WitchIceSpikes : S_Traps
{
    [SerializeField]
    private ParticleSystem iceBreak;
    [SerializeField]
    private int damage = 1;

    private ParticleSystem _iceBreak;

    protected override void OnActivateTrap()
    {

    }

    protected override void UponActivationUpdateCall()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        // The effect is created in Awake under the spike's parent, not the spike, so it can still
        // play after the spike is deactivated. This requires the spike to have a parent.
        _iceBreak = Instantiate(iceBreak);
        _iceBreak.transform.parent = transform.parent.transform;
        _iceBreak.transform.position = transform.position;
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (!_player.Immune) 
        {
            _player.TakeDamage(damage);
        }
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _bullet)
    {
        gameObject.SetActive(false);
        _iceBreak.transform.position = transform.position + new Vector3(0, 1f, 0);
        _iceBreak.Play();
    }
}
