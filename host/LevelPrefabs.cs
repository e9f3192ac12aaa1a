/*
 * Builds every level prefab from spec tables using the LevelBuild helpers, and collects the
 * descriptor records (enemy, trap, boss, star, collectable and level infos) in static lists. Order
 * matters. BuildShots registers the bullet prefabs that the enemy and boss specs look up by name.
 * BuildEndPlatform sets EndPlatform, which BuildLevel copies into each LevelInfo. Clear empties
 * the registry and the lists before a rebuild. LevelClip supplies the animation-event methods that
 * enemy and boss animators call, and LevelPlayer builds the player prefab the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static LevelBuild;

// Stand-in of what an animator controller does besides clip events: exit transitions back to Idle, a looping default state,
// and clips that switch a child on and off (m_IsActive curves). Called by animation events.
public class LevelClip : MonoBehaviour
{
	/// <summary>
	/// The child that ShowTarget and HideTarget toggle; the Dreadnaught boss sets it to its Laser
	/// part.
	/// </summary>
	public GameObject target;
	/// <summary>
	/// When set, each enable restarts this state from its start. Only the Chimera sets it, to
	/// "Idle", whose Loop event at 3 restarts the state again, so Idle repeats.
	/// </summary>
	public string loopState;
	void OnEnable() { if (!string.IsNullOrEmpty(loopState)) Loop(); }
	void ShowTarget() { target.SetActive(true); }
	void HideTarget() { target.SetActive(false); }
	/// <summary>
	/// Every boss animator gets an "Idle" state from Boss, so this event has a target there.
	/// </summary>
	void BackToIdle() { GetComponent<Animator>().Play("Idle"); }
	/// <summary>
	/// Polls every 0.1 seconds until the animator's "Return" integer is 1, then goes to Idle.
	/// </summary>
	void BackToIdleOnReturn() { if (GetComponent<Animator>().GetInteger("Return") == 1) BackToIdle(); else Invoke("BackToIdleOnReturn", 0.1f); }
	/// <summary>
	/// Plays on layer 0 from normalized time 0, so the state restarts even while it is already
	/// playing.
	/// </summary>
	void Loop() { GetComponent<Animator>().Play(loopState, 0, 0f); }
}

// The prefabs of the level scenes: enemies with their bullets, traps, bosses, collectables, stars, platforms and backgrounds.
public static class LevelPrefabs
{
	/// <summary>
	/// Each platform set is 24 units wide and attaches the next one at x = 24; ground tops sit at y
	/// = -3.
	/// </summary>
	public const float PlatformLength = 24f, GroundTop = -3f;

	public static readonly List<EnemiesInfos> Enemies = new List<EnemiesInfos>();
	public static readonly List<TrapsInfos> Traps = new List<TrapsInfos>();

	public static void Clear()
	{
		// Empties the registry and the info lists so a rebuild does not add duplicates.
		Prefabs.Clear();
		Enemies.Clear();
		Traps.Clear();
		Bosses.Clear();
		Stars.Clear();
		Collectables.Clear();
	}

	/// <summary>
	/// A negative gravity adds no Rigidbody2D, while 0 adds a body with no gravity; a null anim
	/// adds no animator.
	/// </summary>
	static GameObject Shot(string name, Type t, float w, float h, float gravity, string anim, params object[] kv)
	{
		var go = Prefab(name);
		Box(go, w, h);
		if (gravity >= 0) Body(go, gravity);
		if (anim != null) Anim(go, anim);
		Wire(Comp(go, t), kv);
		return go;
	}

	public static void BuildShots()
	{
		Shot("GoblinArrow", typeof(S_B_GoblinArcherBullet), 0.8f, 0.2f, 0, null, "speed", 8f);
		Shot("DragonFireBall", typeof(S_B_DragonFireBallBullet), 0.6f, 0.6f, -1, null, "fireBallSpeed", 7f);
		var flame = Shot("ExplosionFlame", typeof(S_O_ExplosionFlame), 0.8f, 1.2f, -1, "PlayFlame:0.4:StartNextFlame@0.2");
		// The flame is moved to the trap layer; SandBomb below gets it as its explosionFlame.
		flame.layer = TrapLayer;
		Shot("SandBomb", typeof(S_B_BombThrowerBullet), 0.5f, 0.5f, 1, "Idle:1", "explosionFlame", flame);
		Shot("StalkerBomb", typeof(S_O_ShadowStalkerBullet1), 0.5f, 0.5f, 1, "BombExplode:0.5:DestroyObject@0.5", "damage", 1);
		Shot("StalkerArrow", typeof(S_B_ShadowStalkerBullet2), 0.8f, 0.2f, 0, null);
		Shot("SplitFlamingSlime", typeof(S_O_SplittedFlamingSlime), 0.5f, 0.5f, 1, null, "damage", 1);
		Shot("SpiderWeb", typeof(S_O_GiantSpiderWeb), 1.2f, 0.8f, 0, "Spit:0.5", "speed", 10f);
		Shot("ChimeraPoison", typeof(S_B_ChimeraPoisonBullet), 0.5f, 0.5f, 1, "Idle:1", "damage", 1);
		Shot("ChimeraFireBall", typeof(S_B_ChimeraFireBall), 0.7f, 0.7f, -1, null);
		// Ice spikes get their own layer, and the next line turns off physics collisions between
		// that layer and enemies for the whole game.
		Shot("WitchIceSpike", typeof(S_B_WinterWitchIceSpike), 0.4f, 1.2f, 0, null, "bulletSpeed", 480f).layer = EnemyShotLayer;
		Physics2D.IgnoreLayerCollision(EnemyShotLayer, EnemyLayer);
		Shot("WormRock", typeof(S_B_DoomWormRock), 0.8f, 0.8f, 0, null, "rockSpeed", 8f);
		Shot("KnightSword", typeof(S_B_BlackKnight_Sword), 0.3f, 1.2f, 0, null, "shotDamage", 1);
		// An empty prefab that the Black Knight boss gets as its armor model.
		Prefab("KnightArmor");
	}

	// id, class, size, hp, body, shoot, cooldown, canAttack, attackOnce, gravity, animator states, fields
	static readonly (EnemiesId id, Type t, EnemyType size, int hp, int body, int shoot, float cd, bool atk, bool once, bool grav, string anim, Func<object[]> kv)[] EnemySpecs =
	{
		(EnemiesId.GOBLIN_WARRIOR, typeof(S_E_GoblinWarrior), EnemyType.SMALL_ENEMY, 1, 1, 0, 0, false, false, true, "Idle:1", () => new object[0]),
		(EnemiesId.GOBLIN_ARCHER, typeof(S_E_GoblinArcher), EnemyType.MEDIUM_ENEMY, 1, 1, 1, 1f, true, false, true, "Idle:1;Move:1;Attack:0.5:LaunchAttackAfterAnim@0.3,BackToIdle@0.5",
			() => new object[] { "enemySpeed", 1.5f, "arrowBulletPrefab", P("GoblinArrow") }),
		(EnemiesId.GOBLIN_RIDER, typeof(S_E_GoblinRider), EnemyType.MEDIUM_ENEMY, 1, 1, 0, 0, false, false, true, "Move:1", () => new object[] { "enemySpeed", 3f }),
		(EnemiesId.ICE_GOBLIN, typeof(S_E_IceGoblin), EnemyType.SMALL_ENEMY, 1, 1, 0, 0, false, false, true, "Idle:1", () => new object[0]),
		(EnemiesId.YETI, typeof(S_E_Yeti), EnemyType.LARGE_ENEMY, 3, 1, 0, 0, false, false, true,
			"Level 4_Yeti RollingSnowBallLeft:1;Level 4_Yeti RollingSnowBallRight:1;Level 4_Yeti SnowBallEffect:0.5:SpawnYeti@0.4", () => new object[0]),
		(EnemiesId.SKELETON_SPEARMAN, typeof(S_E_SkeletonSpearman), EnemyType.MEDIUM_ENEMY, 1, 1, 0, 0, false, false, true,
			"Idle:1;SpearmanBreak:0.6:ActivateOrb@0.55;OrbIdle:1;SpearmanRevive:0.5;OrbDestroy:0.5", () => new object[0]),
		(EnemiesId.FLYING_SKULL, typeof(S_E_FlyingSkull), EnemyType.SMALL_ENEMY, 1, 1, 0, 0, false, false, false, "Move:1", () => new object[] { "flyingSpeed", 6f, "floatingSpeed", 2f }),
		(EnemiesId.FIRE_SLIME, typeof(S_E_FireSlime), EnemyType.MEDIUM_ENEMY, 1, 1, 0, 0, false, false, true, "Idle:1", () => new object[] { "flameSlime", P("SplitFlamingSlime"), "minPressure", 6f, "maxPressure", 9f }),
		(EnemiesId.GIANT_SPIDER, typeof(S_E_GiantSpider), EnemyType.MEDIUM_ENEMY, 2, 1, 0, 0, false, false, true, "Idle:1;Move:1", () => new object[] { "webPrefab", P("SpiderWeb"), "speed", 12f }),
		(EnemiesId.SCORPION, typeof(S_E_Scorpion), EnemyType.LARGE_ENEMY, 3, 1, 0, 0, false, false, true, "Idle:1;Move:0.6:Burrow@0.1", () => new object[] { "distanceBurrow", 25f, "burrowDelay", 0.1f }),
		(EnemiesId.SAND_DWELLER_WARRIOR, typeof(S_E_SandDwellerWarrior), EnemyType.SMALL_ENEMY, 1, 1, 0, 0, false, false, true, "Idle:1", () => new object[0]),
		(EnemiesId.SAND_DWELLER_BOMBER, typeof(S_E_SandDwellerBomber), EnemyType.MEDIUM_ENEMY, 1, 1, 1, 0, false, false, true, "Idle:1;Attack:0.5:TossBomb@0.3,BackToIdle@0.5",
			() => new object[] { "bomb", P("SandBomb"), "throwingForce", 650f, "delay", 0.5f }),
		(EnemiesId.SHADOW_STALKER, typeof(S_E_ShadowStalker), EnemyType.LARGE_ENEMY, 2, 1, 1, 0, false, false, true,
			"Run:1;ShadowAttack:0.5:ShootFirstArrow@0;ArrowAttack:0.5:ShootSecondArrow@0.3", () => new object[] { "firstArrow", P("StalkerBomb"), "secondArrow", P("StalkerArrow"), "sprintSpeed", 2f,
				"passingPlayerDistance", 25f, "jumpSpeed", 20f, "jumpDelay", 1f, "arrowInitialX", -1.2f, "arrowInitialY", 1f }),
		(EnemiesId.DRAGON, typeof(S_E_Dragon), EnemyType.LARGE_ENEMY, 3, 1, 1, 0, false, false, false, "Idle:1;Attack:0.6:FireFlamingBall@0.3,BackToIdle@0.6",
			() => new object[] { "fireBall", P("DragonFireBall"), "viewportXPos", 0.8f, "floatingSpeed", 2f, "offsetY", 0.5f, "fireCount", 3, "comeInSpeed", 5f, "stayingTime", 6f, "hitFeedbackDuration", 0.2f }),
		(EnemiesId.CHIMERA, typeof(S_E_Chimera), EnemyType.LARGE_ENEMY, 3, 1, 1, 0, false, false, true, "Idle:3:SnakeAttack@1,LionAttack@2,Loop@3",
			() => new object[] { "fireballBulletPreb", P("ChimeraFireBall"), "poisonBulletPreb", P("ChimeraPoison") }),
		(EnemiesId.MINI_FLYING_DRAKE, typeof(S_E_MiniFlyingDrake), EnemyType.MEDIUM_ENEMY, 1, 1, 0, 0, false, false, false, "Idle:1", () => new object[0]),
	};

	/// <summary>
	/// The spec field lambdas run here, so P finds the shot prefabs only if BuildShots ran first.
	/// Prefabs are named "Enemy_" plus the id, such as "Enemy_DRAGON".
	/// </summary>
	public static void BuildEnemies()
	{
		foreach (var s in EnemySpecs)
		{
			var go = Prefab("Enemy_" + s.id, EnemyLayer);
			// The 1.6-high box is offset by 0.8, so its bottom sits at the prefab's origin.
			Box(go, 1.2f, 1.6f, 0f, 0.8f);
			Anim(go, s.anim);
			// Only the Chimera gets a loop state.
			go.AddComponent<LevelClip>().loopState = s.t == typeof(S_E_Chimera) ? "Idle" : null;
			// levelObjectType is added after the spec's pairs, so it is set last.
			var kv = new List<object>(s.kv()) { "levelObjectType", LevelObjectType.ENEMY_UNIT };
			var e = (S_Enemy)Wire(Comp(go, s.t), kv.ToArray());
			// Runs after Wire, because the parts it adjusts exist only once Wire has made them.
			Tune(e);
			Enemies.Add(new EnemiesInfos
			{
				enemyId = s.id, enemyPrefab = go, enemyType = s.size, hp = s.hp, bodyDamage = s.body, shootDamage = s.shoot,
				attackCoolDown = s.cd, canAttack = s.atk, attackOnce = s.once, attackDisabledAtFirst = false, affectedByGravity = s.grav,
			});
		}
	}

	// Start states of the parts, as the prefabs are saved.
	static void Tune(S_Enemy e)
	{
		// Reads a field of the enemy through Build.Get as a GameObject.
		GameObject G(string f) => (GameObject)Build.Get(e, f);
		switch (e)
		{
			case S_E_Yeti _:
				// The Yeti starts as a snowball: the yeti child is hidden, the box collider is
				// off, a 0.6-radius circle is centred at y = 0.9, and the body has no gravity.
				G("yeti").SetActive(false);
				((Behaviour)Build.Get(e, "thisBoxCollider2D")).enabled = false;
				var ball = (CircleCollider2D)Build.Get(e, "thisCircleCollider2D");
				ball.radius = 0.6f;
				ball.offset = new Vector2(0f, 0.9f);
				Body(e.gameObject, 0);
				break;
			case S_E_SkeletonSpearman _:
				G("spirit").SetActive(false);
				// The hidden spirit gets its own 0.8 box, raised so its bottom sits at its origin.
				Box(G("spirit"), 0.8f, 0.8f, 0f, 0.8f);
				break;
			case S_E_Scorpion _:
				// The digging effect and giant sprite start hidden; the body collider takes the
				// standard enemy box.
				G("sandDigging").SetActive(false);
				G("giantScorpion_sr").SetActive(false);
				var body = (BoxCollider2D)Build.Get(e, "bodyCollider");
				body.size = new Vector2(1.2f, 1.6f);
				body.offset = new Vector2(0f, 0.8f);
				// The chained assignment disables tailCollider2, and the same false disables the
				// body collider.
				body.enabled = ((Behaviour)Build.Get(e, "tailCollider2")).enabled = false;
				break;
			case S_E_GoblinArcher a:
				// The arrow spawn point sits 1.2 left of and 0.8 above the archer's origin.
				a.arrowSpawnPos.localPosition = new Vector3(-1.2f, 0.8f, 0f);
				break;
			case S_E_Dragon _:
				((Transform)Build.Get(e, "fireBallSpawnPos")).localPosition = new Vector3(-1f, 0.5f, 0f);
				break;
			case S_E_Chimera _:
				G("poisonBulletSpawnPoint").transform.localPosition = new Vector3(-1f, 1.5f, 0f);
				break;
		}
	}

	// id, class, collider (w, h, offset y, solid), height above the slot, animator states, fields
	static readonly (TrapsId id, Type t, float w, float h, float oy, bool solid, float up, string anim, object[] kv)[] TrapSpecs =
	{
		(TrapsId.PIT_FALL_TRAP, typeof(S_O_PitFallTrap), 4f, 0.2f, -0.05f, true, 0f, null, new object[] { "magnitude", 0.1f, "speed", 10f, "dropTime", 0.1f }),
		(TrapsId.LOG_TRAP, typeof(S_O_LogTrap), 1.5f, 1f, 0.5f, false, 0f, "Idle:1", new object[] { "damage", 1, "delayBeforeActivate", 1 }),
		(TrapsId.BEAR_TRAP, typeof(S_O_BearTrap), 1f, 0.5f, 0.25f, false, 0f, "Idle:1;BearTrap:0.3", new object[] { "damage", 1 }),
		(TrapsId.BUZZSAW, typeof(S_O_Buzzsaw), 1.2f, 1.2f, 0f, false, 2.5f, null, new object[] { "damage", 1, "moveRange", 2f, "moveSpeed", 2f }),
		(TrapsId.CACTI, typeof(S_O_Cacti), 0.8f, 1.6f, 0.8f, false, 0f, "Idle:1;Destroy:0.5:DestroyCactus@0.5", new object[] { "cactiDamage", 1 }),
		(TrapsId.FLOOR_SPIKES, typeof(S_O_FloorSpikes), 1.5f, 0.6f, 0.3f, false, 0f, "Idle:1;Floor Trap Pop:0.3", new object[] { "damage", 1 }),
		(TrapsId.DUST_DEVILS, typeof(S_O_DustDevils), 1f, 2f, 1f, false, 0f, "Spin:1", new object[] { "damage", 1, "speed", 3f, "maxDistance", 0.55f }),
		(TrapsId.ROYAL_PAIN_SPIKE, typeof(S_O_RoyalPainSpike), 1f, 1f, 0.5f, false, 3f, null, new object[] { "damage", 1, "moveLeftDistance", 30f, "moveLeftSpeed", 4f }),
	};

	/// <summary>
	/// Prefabs are named "Trap_" plus the id. The trap's spec height lifts it above the slot it
	/// spawns at; for example, the buzzsaw sits at y = 2.5.
	/// </summary>
	public static void BuildTraps()
	{
		foreach (var s in TrapSpecs)
		{
			var go = Prefab("Trap_" + s.id, TrapLayer);
			go.transform.localPosition = new Vector3(0f, s.up, 0f);
			// Only the pit-fall spec is solid, so only its box is a non-trigger; the Cacti get a
			// trigger capsule instead of a box.
			Collider2D col = s.t == typeof(S_O_Cacti) ? go.AddComponent<CapsuleCollider2D>() : Box(go, s.w, s.h, 0f, s.oy, !s.solid);
			if (col is CapsuleCollider2D cc) { cc.size = new Vector2(s.w, s.h); cc.offset = new Vector2(0f, s.oy); cc.isTrigger = true; }
			if (s.anim != null) Anim(go, s.anim);
			// Dust devils get a body with no gravity; the royal pain spike gets one with gravity
			// 1.
			if (s.t == typeof(S_O_DustDevils)) Body(go, 0);
			if (s.t == typeof(S_O_RoyalPainSpike)) Body(go, 1);
			var kv = new List<object>(s.kv);
			// The pit-fall trap gets a 4-wide ground piece from x -2 to 2 and a destination 8
			// below, which matches the 4-wide gap SetA leaves.
			if (s.t == typeof(S_O_PitFallTrap)) kv.AddRange(new object[] { "pinFallTrap", Ground(go, -2f, 2f, 0f), "destination", Child(go, "destination", 0f, -8f) });
			// The capsule is passed in directly, so Wire does not add a separate collider for
			// cactusCollider.
			if (col is CapsuleCollider2D) kv.AddRange(new object[] { "cactusCollider", col });
			Wire(Comp(go, s.t), kv.ToArray());
			Traps.Add(new TrapsInfos { trapId = s.id, trapPrefab = go });
		}
	}

	public static readonly List<EnemyBossInfo> Bosses = new List<EnemyBossInfo>();
	public static GameObject PreBoss, Potion, Rainbow;

	/// <summary>
	/// Overrides the layer inherited from the boss, as each caller passes 0.
	/// </summary>
	static GameObject Part(GameObject boss, string name, Type t, float w, float h, float x, float y, bool active, int layer, params object[] kv)
	{
		var go = Child(boss, name, x, y, active);
		go.layer = layer;
		Box(go, w, h);
		Wire(Comp(go, t), kv);
		return go;
	}

	static GameObject Boss(WhichLevel level, string name, string title, Type t, int hp, string anim, Func<GameObject, object[]> parts)
	{
		var go = Prefab(name);
		Box(go, 2.5f, 3f, 0f, 1.5f);
		// Idle, Empty and Empty2 are added after the given states, so BackToIdle events always
		// find Idle.
		Anim(go, anim + ";Idle:1;Empty:1;Empty2:1");
		go.AddComponent<LevelClip>();
		Wire(Comp(go, t), new List<object>(parts(go)) { "levelObjectType", LevelObjectType.ENEMY_UNIT }.ToArray());
		// Also registered as a resource under "Boss/" plus the name, the same name stored as
		// bossPrefabName.
		EngineHost.RegisterResource("Boss/" + name, go);
		Bosses.Add(new EnemyBossInfo
		{
			fromLevel = level, bossName = title, bossIcon = Build.Sprite(name + "Icon"), bossPrefabName = name, health = hp, bodyDamage = 1, shootDamage = 1,
			viewportSpawnPointX = 1.15f, viewportSpawnPointY = 0.2f, finalViewportPosXToGo = 0.38f, minRandomAtkCooldown = 1f, maxRandomAtkCooldown = 2f,
		});
		return go;
	}

	public static void BuildBosses()
	{
		// Lord Dread's parts start hidden. Its three magic swords sit at x = -3, -5 and -7, each 6
		// above the boss.
		Boss(WhichLevel.LEVEL_2, "LordDread", "Lord Dread", typeof(S_EBoss_LordDread), 30,
			"Attack1:1:SummonRollingSpikesDemon@0.5,Attack@1,BackToIdle@1.01;Attack2:3:SummonLaserBeam@0.3,Attack@3,BackToIdle@3.01;Attack3:1:SpawnMagicSwords@0.3,Attack@1,BackToIdle@1.01;Death:1:PlayDeathEffectAnim@1;DeathEffect:1:RunToWinGame@1",
			b => new object[]
			{
				"spikeDemon", Part(b, "SpikeDemon", typeof(S_O_RollingSpikeDemon), 1f, 1f, -1.5f, 1f, false, 0, "maxHealth", 2, "moveLeftDistance", 25f, "moveLeftSpeed", 6f).GetComponent<S_O_RollingSpikeDemon>(),
				"fireBeam", Part(b, "FireBeam", typeof(S_O_LordDreadFireSpell), 14f, 0.8f, -7f, 0.4f, false, 0),
				"magicSwords", new[] { 0, 1, 2 }.Select(i => Part(b, "MagicSword" + i, typeof(S_O_MagicSwords), 0.4f, 1.2f, -3f - 2f * i, 6f, false, 0).GetComponent<S_O_MagicSwords>()).ToArray(),
				"beamDuration", 2f, "minRandomShootTime", 0.3f, "maxRandomShootTime", 0.8f,
			});
		var witch = Boss(WhichLevel.LEVEL_4, "WinterWitch", "Winter Witch", typeof(S_EBoss_WinterWitch), 30,
			"Attack1:3:ChannelAttack1@0.3,Attack@3,BackToIdle@3.01;Attack2:3:PreAttack2@0.2,ChannelAttack2@1.2,Attack@3,BackToIdle@3.01;Attack3:3:ChannelAttack3@0.3,Attack@3,BackToIdle@3.01;Death:1.5:RunToWinGame@1.5",
			b =>
			{
				var spikes = Part(b, "IceSpikes", typeof(S_O_WitchIceSpikes), 1f, 2f, 0f, 0f, true, 0, "damage", 1);
				// The spikes keep Part's box and also get a trigger capsule, and the capsule array
				// is handed on as thisCapsuleCollider2D.
				spikes.AddComponent<CapsuleCollider2D>().isTrigger = true;
				Anim(spikes, "IceSpikesShaking:1;IceSpikesShootUp:0.5;IceSpikesDefault:0.1");
				return new object[] { "iceSpikeBulletPrefab", P("WitchIceSpike"), "iceSpikes", spikes, "thisCapsuleCollider2D", spikes.GetComponents<CapsuleCollider2D>(), "delayBeforeFirstAttack", 1f };
			});
		// Only the witch's root moves to the enemy layer, and her ice spike bullets do not collide
		// with that layer.
		witch.layer = EnemyLayer;
		Boss(WhichLevel.LEVEL_6, "DoomWorm", "Doom Worm", typeof(S_EBoss_DoomWorm), 30,
			"Attack1:1.5:ActivateCamShake@0.3,LaunchNextAttack@1.5,BackToIdle@1.51;Attack2:1.5:SetCanBeStunned@0.2,ShootRock@0.6,DisableCanBeStun@1.3,LaunchNextAttack@1.5,BackToIdle@1.51;Attack3:1:GetGroundPosition@0.3,RiseUp@0.8,BackToIdleOnReturn@1.01;Dizzy:1:DisableCanBeStun@0;Death:1.5:RunToWinGame@1.5",
			b =>
			{
				var shadow = Child(b, "shadow", 0, 0, false);
				return new object[] { "rockPrefab", P("WormRock"), "rockSpawnPos", Child(b, "rockSpawnPos", -1.8f, 2.5f).transform, "shadow", shadow, "headBonePosition", Child(b, "headBonePosition", -1f, 0f).transform, "delayBeforeFirstAttack", 1f };
			});
		Boss(WhichLevel.LEVEL_8, "Dreadnaught", "Dreadnaught", typeof(S_EBoss_Dreadnaught), 30,
			"Attack1:2.5:ShowTarget@0.3,HideTarget@2.2,Attack@2.5,BackToIdle@2.51;Attack2:7:LaunchAttack2@0.3,Attack@7,BackToIdle@7.01;Attack3:1:SpawnAttack3Orb@0.5,Attack@1,BackToIdle@1.01;Death:1.5:RunToWinGame@1.5",
			b =>
			{
				// Attack1's ShowTarget event at 0.3 shows this laser, and its HideTarget event at
				// 2.2 hides it.
				b.GetComponent<LevelClip>().target = Part(b, "Laser", typeof(S_O_DreadnaughtLaser), 14f, 0.8f, -7f, 0.4f, false, 0);
				var missiles = Part(b, "missiles", typeof(S_O_MagicMissiles), 3f, 10f, 0f, 0f, false, 0);
				// Two missile children at x = -0.5 and 0.5, whose animators are handed to the
				// missiles component as "anims".
				var anims = new[] { 0, 1 }.Select(i => Anim(Child(missiles, "Missile" + i, i - 0.5f, 0f), "MissileDrop:1")).ToArray();
				Build.Set(missiles.GetComponent<S_O_MagicMissiles>(), "anims", anims);
				var orb = Part(b, "DreadOrb", typeof(S_O_DreadOrb), 1f, 1f, -1f, 4f, false, 0, "moveSpeed", 3f, "deflectSpeed", 8f);
				Anim(orb, "OrbLayer1:1;OrbLayer2:1;OrbLayer3:1");
				return new object[] { "warningIndicator", Child(b, "warningIndicator", 0, 0, false), "missiles", missiles, "dreadOrb", orb.GetComponent<S_O_DreadOrb>() };
			});
		Boss(WhichLevel.LEVEL_10, "BlackKnight", "Black Knight", typeof(S_EBoss_BlackKnight), 30,
			"Attack1:7:ThrowScythe@0.3,LerpToInitialPosition@7,BackToIdle@7.01;Second Charging Attack:1:IESwordRain@0.5;Second Attack End:0.5:LerpToInitialPosition@0.5,BackToIdle@0.51;"
			+ "Third Disappear Attack:1:IEBecomeInvisible@0.1,IESoulForm@0.5,IEChasePlayer@0.9;Third Attack:1:IEBecomeInvisible@0.3;Death:1.5:DropArmorOnDeathAnim@1",
			b => new object[]
			{
				"scythe", Part(b, "Scythe", typeof(S_B_BlackKnight_Scythe), 1f, 1f, -1f, 1f, false, 0, "travelDistance", 20f).GetComponent<S_B_BlackKnight_Scythe>(),
				"swordBullet", P("KnightSword"), "blackKnightArmorModelPrefab", P("KnightArmor"),
				"warningIndicator", Child(b, "warningIndicator", 0, 0, false),
			});
		PreBoss = Prefab("PreLevel8Boss");
		// The flash state's events at 0.3 and 1 follow the 1.5-second intro.
		Anim(PreBoss, "PreLevel8:1.5:PlayFlashEffect@1.5;Lv8PreBoss_FlashEffect:1:MoveOnToNextStep@0.3,DestroyGameObj@1");
		Wire(PreBoss.AddComponent<S_PreEnemyBoss>());
	}

	public static readonly List<StarsInfo> Stars = new List<StarsInfo>();
	public static readonly List<CollectablesInfo> Collectables = new List<CollectablesInfo>();

	static GameObject Pickup(GameObject go, Type t, params object[] kv)
	{
		// Each pickup is a 0.4-radius trigger circle marked as a collectable.
		var c = go.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		c.radius = 0.4f;
		Wire(Comp(go, t), new List<object>(kv) { "levelObjectType", LevelObjectType.COLLECTABLES }.ToArray());
		return go;
	}

	public static void BuildCollectables()
	{
		// One entry for each enum value, with a sprite named after that value.
		foreach (LevelCollectablesType t in Enum.GetValues(typeof(LevelCollectablesType)))
			Collectables.Add(new CollectablesInfo { collectablesType = t, collectablesSprite = Build.Sprite(t.ToString()) });
		Potion = Pickup(Prefab("Potion"), typeof(S_CycleCollectables), "offSetX", 1f, "offSetY", 1.5f, "moveLeftDistance", 8f, "popUpSpeed", 5f, "moveLeftSpeed", 2f, "delayPerCycle", 1f,
			"levelCollectablesInCycle", new[] { LevelCollectablesType.HEALTH_POTION, LevelCollectablesType.SHIELD_POTION, LevelCollectablesType.SPEAR_POTION });
		Rainbow = Pickup(Prefab("RainbowPotion"), typeof(S_RainbowPotionCollectables), "offSetX", 1f, "offSetY", 1.5f, "moveLeftDistance", 8f, "popUpSpeed", 5f, "moveLeftSpeed", 2f);
		// SINGLE has one star at the origin; ROW has three at x = -1, 0 and 1; ARC is the same row
		// with the middle star raised 0.7.
		var shapes = new[] { (StarsType.SINGLE, new[] { 0f }, new[] { 0f }), (StarsType.ROW, new[] { -1f, 0f, 1f }, new[] { 0f, 0f, 0f }), (StarsType.ARC, new[] { -1f, 0f, 1f }, new[] { 0f, 0.7f, 0f }) };
		foreach (var (type, xs, ys) in shapes)
		{
			var go = Prefab("Stars_" + type);
			for (int i = 0; i < xs.Length; i++) Pickup(Child(go, "Star" + i, xs[i], ys[i]), typeof(S_Stars));
			Stars.Add(new StarsInfo { starsType = type, starPrefab = go });
		}
	}

	// A platform set: ground pieces (from, to), enemy slots, trap slots, star slots (x, height, shape); optional raised ledge and tile variants.
	static GameObject Platform(string name, (float a, float b)[] ground, float[] enemyXs, float[] trapXs, (float x, float y, StarsType t)[] stars,
		EnemiesToSpawnWithProbability[] weights, TrapsId[] traps, bool ledge, bool variants)
	{
		var go = Prefab(name);
		// A 1×12 trigger box centred at x = 23.5, at the right end of the 24-wide set.
		Box(go, 1f, 12f, PlatformLength - 0.5f, 0f);
		var gr = Child(go, "Ground");
		// Gaps between ground pieces become pits.
		foreach (var (a, b) in ground) Ground(gr, a, b);
		var heights = new List<GameObject>();
		if (ledge)
		{
			var l = Child(go, "Ledge", 0f, 0f);
			// The ledge ground spans x 8 to 12 with its top at -0.5.
			var lg = Ground(l, 8f, 12f, GroundTop + 2.5f);
			var under = Child(lg, "UnderLedge");
			// The box is offset by (2, -1.75) from the ledge piece at x = 8. It covers x 8 to 12
			// and y -3 to -0.5: the space between the floor and the ledge.
			Box(under, 4f, 2.5f, 2f, GroundTop + 1.25f);
			Wire(under.AddComponent<S_JumpFromUnderPlatformCheck>(), "groundCollider", lg.GetComponent<BoxCollider2D>());
			Wire(lg.AddComponent<S_RandomizePlatformHeight>(), "minHeightIncrement", 0.2f, "maxHeightIncrement", 0.8f, "minHeightDecrement", 0.2f, "maxHeightDecrement", 0.8f);
			heights.Add(l);
		}
		var tiles = new List<GameObject>();
		if (variants)
		{
			var v = Child(go, "TileVariants");
			// The hidden bridge spans x 20 to 22, the same range as the gap SetC leaves when pits
			// are on.
			Ground(Child(v, "Bridge", 0f, 0f, false), 20f, 22f);
			Child(v, "Rocks", 0f, 0f, false);
			tiles.Add(v);
		}
		var sp = Child(go, "Spawns");
		// Enemy slots sit 0.01 below the ground top, and every slot shares the same weight array.
		var enemies = enemyXs.Select((x, i) => new EnemiesToSpawnInfo { enemySpawnLocation = Child(sp, "EnemySlot" + i, x, GroundTop - 0.01f).transform, enemyToSpawn = weights }).ToList();
		// Trap slots take the traps in turn; slot i gets traps[i % traps.Length].
		var trapSlots = trapXs.Select((x, i) => new TrapsToSpawnInfo { trapSpawnLocation = Child(sp, "TrapSlot" + i, x, GroundTop).transform, trapToSpawn = traps[i % traps.Length] }).ToList();
		var starSlots = stars.Select((st, i) => new StarsToSpawnInfo { starsSpawnLocation = Child(sp, "StarSlot" + i, st.x, GroundTop + st.y).transform, starType = st.t }).ToList();
		Wire(go.AddComponent<S_Platform>(), "playerSpawnCheckpoint", Child(go, "playerSpawnCheckpoint", 4f, GroundTop + 0.5f).transform,
			"attachPoint", Child(go, "attachPoint", PlatformLength, 0f).transform, "setOfPlatformsToRandomizeHeight", heights.ToArray(), "setOfRandomizeTilesParent", tiles,
			"setLocationWithEnemies", enemies, "setLocationWithTraps", trapSlots, "setLocationWithStars", starSlots, "randomMinPlatformHeight", 0f, "randomMaxPlatformHeight", 1f);
		return go;
	}

	static GameObject Ground(GameObject parent, float a, float b, float top = GroundTop)
	{
		// The piece sits at x = a, and its 2-high solid box spans x a to b and y top-2 to top. For
		// example, Ground(gr, 0, 24) makes a 24×2 box spanning y -5 to -3.
		var g = Child(parent, "Ground_" + a, a, 0f);
		g.layer = GroundLayer;
		Box(g, b - a, 2f, (b - a) / 2f, top - 1f, false);
		g.AddComponent<SpriteRenderer>().sprite = Build.Sprite("ground");
		return g;
	}

	public static GameObject EndPlatform;

	public static void BuildEndPlatform()
	{
		// BuildLevel reads EndPlatform, so this must run before it.
		var go = EndPlatform = Prefab("EndPlatform");
		Box(go, 1f, 12f, PlatformLength - 0.5f, 0f);
		Ground(Child(go, "Ground"), 0f, PlatformLength);
		var deco = Child(go, "Decorations");
		// Decorations stand at x = 10 on the ground top, and the final platform shows between 1
		// and 3 of them.
		foreach (var d in new[] { "Flag", "Tent", "Banner" }) Child(deco, d, 10f, GroundTop);
		Wire(go.AddComponent<S_FinalPlatform>(), "playerSpawnCheckpoint", Child(go, "playerSpawnCheckpoint", 4f, GroundTop + 0.5f).transform,
			"attachPoint", Child(go, "attachPoint", PlatformLength, 0f).transform, "endPoint", Child(go, "endPoint", PlatformLength - 4f, GroundTop).transform,
			"decoParentToRandomizeAppearance", deco, "minDecoSpawn", 1, "maxDecoSpawn", 3);
	}

	// Start, three random sets and a background for a level.
	public static LevelInfo BuildLevel(int n, (EnemiesId id, float w)[] enemies, TrapsId[] traps, bool boss)
	{
		var weights = enemies.Select(e => new EnemiesToSpawnWithProbability { enemyId = e.id, spawnProbability = e.w }).ToArray();
		// The start set has two enemy slots and no trap slots.
		var start = Platform("L" + n + "_Start", new[] { (0f, PlatformLength) }, new[] { 16f, 20f }, new float[0],
			new[] { (10f, 0.5f, StarsType.ROW), (14f, 1.5f, StarsType.SINGLE) }, weights, traps, false, false);
		bool pits = traps.Contains(TrapsId.PIT_FALL_TRAP);
		// With pits, SetA's ground breaks from 8 to 12. OrderBy puts false keys first, so the
		// pit-fall trap lands in the slot at x = 10, over the gap.
		var a = Platform("L" + n + "_SetA", pits ? new[] { (0f, 8f), (12f, PlatformLength) } : new[] { (0f, PlatformLength) }, new[] { 5f, 15f, 21f }, new[] { 10f },
			new[] { (10f, 2f, StarsType.ARC), (14f, 0.5f, StarsType.SINGLE), (22f, 0.5f, StarsType.ROW) }, weights, pits ? traps.OrderBy(t => t != TrapsId.PIT_FALL_TRAP).ToArray() : traps, false, false);
		// SetB takes the traps in reverse order and has the raised ledge.
		var b = Platform("L" + n + "_SetB", new[] { (0f, PlatformLength) }, new[] { 6f, 13f, 20f }, new[] { 16f },
			new[] { (10f, 3.5f, StarsType.ROW), (18f, 0.5f, StarsType.SINGLE) }, weights, traps.Reverse().ToArray(), true, false);
		// With pits, SetC's ground breaks from 20 to 22; it also has the tile variants.
		var c = Platform("L" + n + "_SetC", pits ? new[] { (0f, 20f), (22f, PlatformLength) } : new[] { (0f, PlatformLength) }, new[] { 4f, 11f, 17f }, new[] { 8f },
			new[] { (6f, 0.5f, StarsType.ROW), (21f, 1.5f, StarsType.ARC) }, weights, traps, false, true);
		// The enemy cap uses integer division, so level 5 allows 6 + 2 = 8 enemies.
		return new LevelInfo
		{
			level = (WhichLevel)n, levelBackground = Background(n), startingPlatform = start, randomizePlatforms = new[] { a, b, c }, endingPlatform = EndPlatform,
			isBossLevel = boss, maxEnemyCountInLevel = 6 + n / 2, startEnemyToSpawnPerPlatformSet = 1, increaseInSpawnRate = 0.25f,
			maxStarsClustersCountInLevel = 8, starsSpawnRatePerPlatform = 1,
		};
	}

	static GameObject Background(int n)
	{
		var go = Prefab("BG_L" + n);
		var bg = go.AddComponent<S_LevelBG>();
		var layers = Child(go, "ScrollingLayers", 0f, 0f);
		// Three copies of the level sprite sit at x = -20, 0 and 20.
		for (int i = 0; i < 3; i++) Child(layers, "Layer" + i, -20f + 20f * i, 0f).AddComponent<SpriteRenderer>().sprite = Build.Sprite("bg_level" + n);
		Wire(layers.AddComponent<ScrollingBackground>(), "levelBgInst", bg, "parallaxSpeed", 2f);
		return go;
	}
}

// The player prefab: horse, rider and weapon are added at run time from G_StaticDatas by S_CombineCharacterParts.
public static class LevelPlayer
{
	public static GameObject Build()
	{
		var go = Prefab("PlayerCharacter", PlayerLayer);
		go.tag = "Player";
		// A solid 1.6×2 box offset by 1, so the player's feet sit at its origin; the body has
		// gravity 3.
		Box(go, 1.6f, 2f, 0f, 1f, false);
		Body(go, 3f);
		Anim(go, "Galloping:1;Stab:0.3;Charge:1;Jump Up:0.4;Jump Down:0.4;Victory:1;Death:1");
		var model = Child(go, "PlayerModel");
		// The spears are hidden children in front of the rider: a 2-wide one at x = 1.6 and a
		// 3.5-wide expanded one at x = 2.4.
		var spear = Spear(go, "Spear", 2f, 0.6f, 1.6f);
		var longSpear = Spear(go, "ExpandedSpear", 3.5f, 0.8f, 2.4f);
		var gain = Child(go, "GainDisplay", 0f, 2.5f, false);
		Wire(gain.AddComponent<S_PlayerGainDisplay>());
		Wire(go.AddComponent<CharacterLogic>(), "levelObjectType", LevelObjectType.PLAYER, "controlType", ControlType.PLAYER, "playerModelObj", model,
			"groundCheck", Child(go, "GroundCheck").transform, "spear", spear, "expandedSpear", longSpear, "gainDisplay", gain.GetComponent<S_PlayerGainDisplay>(),
			"shieldEffect", Child(go, "ShieldEffect", 0, 1f, false), "invulnerableEffect", Child(go, "InvulnerableEffect", 0, 1f, false),
			"bodyDamage", 1, "shootDamage", 1, "immuneCooldown", 1.5f);
		Wire(go.AddComponent<S_CombineCharacterParts>(), "playerModelParent", model.transform);
		return go;
	}

	static S_B_PlayerBullet Spear(GameObject player, string name, float w, float h, float x)
	{
		var go = Child(player, name, x, 1f, false);
		// The spear's trigger box is passed as thisCol, so Wire does not add another collider.
		return Wire(go.AddComponent<S_B_PlayerBullet>(), "thisCol", Box(go, w, h), "levelObjectType", LevelObjectType.PLAYER_BULLET);
	}
}
