/*
 * Base for boss units. InitializeBoss copies stats from EnemyBossInfo and runs the subclass's pre-
 * and post-appearance coroutines in order. Contact damages the player or, if the player is
 * shielded, removes the shield; player bullets damage the boss. Health changes update the boss HP
 * bar, and defeat adds the boss score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class S_EnemyBoss : S_Unit
{
    protected LevelManagers levelManagerInst;
    protected EnemyBossInfo thisBossInfo;
    private S_Player hitPlayer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The type field decides the cast, so a PLAYER or PLAYER_BULLET object must really be an
        // S_Player or S_Bullet.
        S_LevelObject _levelObj = collision.GetComponent<S_LevelObject>();
        if (_levelObj != null)
        {
            switch (_levelObj.levelObjectType)
            {
                case LevelObjectType.PLAYER:
                    hitPlayer = ( S_Player )_levelObj;
                    HitPlayerLogic(( S_Player )_levelObj);
                    break;
                case LevelObjectType.PLAYER_BULLET:
                    HitByPlayerBullet(( S_Bullet )_levelObj);
                    break;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Repeats contact logic every physics step while the remembered player overlaps, matched
        // by GameObject name. The player's immunity window limits how often damage lands.
        if(hitPlayer != null && collision.gameObject.name == hitPlayer.gameObject.name)
        {
            HitPlayerLogic(hitPlayer);
        }
    }

    /// <summary>
    /// levelManagerInst is set before SetHealth because SetHealth fires OnHealthValueChanged, which
    /// reads it.
    /// </summary>
    public void InitializeBoss(LevelManagers _levelManagerInst, EnemyBossInfo _bossInfo)
    {
        levelManagerInst = _levelManagerInst;
        thisBossInfo = _bossInfo;

        SetHealth(_bossInfo.health);
        bodyDamage = _bossInfo.bodyDamage;
        shootDamage = _bossInfo.shootDamage;
        CanAttack = true;

        StartCoroutine(IEBossStartingInit());
    }
    public void RunToWinGame()
    {
        levelManagerInst.OnBossDefeated();
    }

    /// <summary>
    /// Detaches the boss from its parent and destroys it 10 seconds later.
    /// </summary>
    public void UnattachBossAndDelayDestroy()
    {
        transform.parent = null;
        StartCoroutine(IEDelayDestroy(10));
    }

    public override void OnHealthValueChanged()
    {
        levelManagerInst.levelUIManager.UpdateBossHpProgress(this.Health);
    }

    private IEnumerator IEDelayDestroy(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        Destroy(this.gameObject);
    }

    protected abstract void OnHitByPlayer();
    protected abstract IEnumerator PreOnBossAppear();

    private void HitByPlayerBullet(S_Bullet _bullet)
    {
        TakeDamage(_bullet.GetBulletDamage());
        OnHitByPlayer();
    }

    private void HitPlayerLogic(S_Player _player)
    {
        if (levelManagerInst.IsGameEnd())
            return;

        // A shielded player loses the shield instead of taking damage.
        if (_player.IsShielded)
        {
            _player.OnDeactivateShield();
        } else
        {
            _player.TakeDamage(bodyDamage);
        }
        
    }
    private IEnumerator IEBossStartingInit()
    {
        yield return PreOnBossAppear();
        yield return PostOnBossAppear();
    }
    protected abstract IEnumerator PostOnBossAppear();
    protected override void OnUnitDestroyed()
    {
        levelManagerInst.IncreaseScore( levelManagerInst.GetBossScore() );
        Singleton< MelrevexLogManager >.Instance.LogScore< string >( thisBossInfo.bossName , 0 );
        
    }
}
