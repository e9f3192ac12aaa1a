/*
 * Cactus that starts with its intact model showing and damages the player on contact; when shot,
 * it disables its collider and plays the Destroy clip.
 */
using UnityEngine;

public class S_O_Cacti : S_Traps
{
    [SerializeField] private int cactiDamage = 1;
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject perfectCactus;
    [SerializeField] private GameObject cutCactus;

    [SerializeField] private CapsuleCollider2D cactusCollider;

    void Start()
    {
        perfectCactus.SetActive(true);
        cutCactus.SetActive(false);
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(cactiDamage);
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _bullet)
    {
        cactusCollider.enabled = false;
        PlayDestroyAnim();
    }

    private void PlayDestroyAnim()
    {
        anim.Play("Destroy");
    }

    /// <summary>
    /// This is the only place the cactus removes itself, because being shot only disables the
    /// collider and plays the clip.
    /// </summary>
    public void DestroyCactus()
    {
        Destroy(this.gameObject);
    }

}
