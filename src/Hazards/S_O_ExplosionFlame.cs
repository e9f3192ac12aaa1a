/*
 * Flame segment of a bomb explosion that damages a non-immune player on contact and forwards
 * animation-driven calls to its spawning bullet, which InitilializeFlame must set before any other
 * call.
 */
using UnityEngine;

public class S_O_ExplosionFlame : S_Traps
{
    [SerializeField] private Animator anim;

    private int damage;

    private S_B_BombThrowerBullet flameController;

    public void StartNextFlame()
    {
        flameController.StartNextFlame();
    }

    /// <summary>
    /// Plays the flame clip and reports one more spawned flame to the controller.
    /// </summary>
    public void PlayFlameAnim()
    {
        anim.Play("PlayFlame");
        flameController.IncreaseSpawnFlameCounter(1);
    }

    public void InitilializeFlame(int _damage, S_B_BombThrowerBullet _flameControlInst)
    {
        damage = _damage;
        flameController = _flameControlInst;
    }

    void Start()
    {
    }

    protected override void UponActivationUpdateCall()
    {
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (_player.Immune == true) return;

        _player.TakeDamage(damage);
    }
}
