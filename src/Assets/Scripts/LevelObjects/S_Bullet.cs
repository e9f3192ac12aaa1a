/*
 * Base projectile that sorts trigger contacts by the other object's level type. Enemy units and
 * the player take damage, player bullets and off-screen destroyers call overridable hooks, and
 * other bullets and collectables are ignored. DecayBullet can destroy the bullet after a delay. A
 * super invulnerable or shielded player absorbs the hit; a shield is used up doing so.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Base bullet class that deals with the collision and damaging other s_unit.
/// Note : For manual instantiation, MUST use the "InitializeBullet" to setup all the variables !
/// </summary>
public class S_Bullet : S_LevelObject
{
	[Header("Bullet Stats (View Only)")]
	[SerializeField] protected int shotDamage;
	[Header ("Prefabs")]
	public GameObject impactPrefab;

	protected virtual void Awake()
	{
		levelObjectType = LevelObjectType.BULLET;
	}

	public int GetBulletDamage()
	{
		return shotDamage;
	}

	public virtual void InitializeBullet (int _baseDamage)
	{
		shotDamage = _baseDamage;
	}

	public virtual void DecayBullet (float lifetime)
	{
		StartCoroutine (IEBulletDecay(lifetime));
	}

	IEnumerator IEBulletDecay (float lifetime)
	{
		yield return new WaitForSeconds (lifetime);
		// Unity's null check skips Destroy if the bullet was already destroyed during the wait.
		if (this != null) Destroy(gameObject);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		S_LevelObject levelObj = other.GetComponent<S_LevelObject>();
		if (levelObj != null)
		{
			switch (levelObj.levelObjectType)
			{
				case LevelObjectType.BULLET:
				case LevelObjectType.COLLECTABLES:
					break;

				case LevelObjectType.ENEMY_UNIT:
				case LevelObjectType.PLAYER:
					HitPlayerLogic (levelObj);
					break;

				case LevelObjectType.PLAYER_BULLET:
					// The cast assumes every PLAYER_BULLET object is an S_Bullet.
					HitByPlayerBullet ((S_Bullet)levelObj);
					break;
				case LevelObjectType.OFFSCREENDESTROYER:
					OnHitOffScreenDestroyer();
					break;
				case LevelObjectType.FRONTOFFSCREENDESTROYER:
					OnHitOffScreenDestroyer();
					break;
			}
		}
	}
	
	void HitByPlayerBullet (S_Bullet _bullet)
	{
		OnHitByPlayerBullet(_bullet);
	}

	void HitPlayerLogic (S_LevelObject _levelObject)
	{
		//INVULNERAAAAABLE !!!!!!
		if (_levelObject.levelObjectType == LevelObjectType.PLAYER)
		{
			S_Player player = (S_Player)_levelObject;
			if (player.IsSuperInvulnerable) return;
			// Returns before OnHitUnit, so the shield is spent but the bullet is neither destroyed
			// nor deals damage.
			if (player.IsShielded) { player.OnDeactivateShield(); return; }
		}
		// Enemy units skip the player checks above, and the target must be an S_Unit for this
		// cast.
		OnHitUnit((S_Unit)_levelObject);
	}

	protected virtual void CreateImpact()
	{
		if (impactPrefab != null)
		{
		}
	}

	protected virtual void OnHitUnit( S_Unit _unit )
	{
		_unit.TakeDamage(shotDamage);
		CreateImpact();

		Destroy(gameObject);
		Destroy(this);
	}
	/// <summary>
	/// Base bullets ignore player bullets; subclasses override this to react.
	/// </summary>
	protected virtual void OnHitByPlayerBullet( S_Bullet _bullet )
	{

	}

	protected virtual void OnHitOffScreenDestroyer()
	{
		Destroy(gameObject);
	}
}
