/*
 * Serves static game data looked up by id, level or type from serialized data assets. Enemy and
 * trap lookups copy their lists into dictionaries on the first call and answer from them
 * afterwards. Every other lookup scans its list and returns the first entry that matches. Each
 * getter returns null when nothing matches, and boss prefabs are loaded by name from a Resources
 * Boss folder.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class G_StaticDatas : Singleton<G_StaticDatas> 
{
	/// <summary>
	/// Filled lazily by GetEnemyInfo from loadedEnemiesData, keyed by enemyId.
	/// </summary>
	[SerializeField]
	private Dictionary<EnemiesId, EnemiesInfos> enemyDataDictionary = new Dictionary<EnemiesId, EnemiesInfos>();

	[SerializeField]
	private Dictionary<TrapsId, TrapsInfos> trapDataDictionary = new Dictionary<TrapsId, TrapsInfos>();

	[SerializeField]
	private HorseModelStaticData loadedHorseModelData;
	[SerializeField]
	private HorseRiderModelStaticData loadedHorseRiderModelData;
	
	[SerializeField]
	private WeaponModelStaticData loadedWeaponModelData;

	[SerializeField]
	private EnemyBossStaticData loadedBossData;

	[SerializeField]
	private LevelStaticData loadedLevelData;

	[SerializeField]
	private EnemiesStaticData loadedEnemiesData;

	[SerializeField]
	private TrapsStaticData loadedTrapsData;

	[SerializeField]
	private StarsStaticData loadedStarsData;

	[SerializeField]
	private CollectablesStaticData loadedCollectablesData;
   
    private bool isInitialized = false;
	/// <summary>
	/// Once set, GetEnemyInfo never rereads loadedEnemiesData, so later changes to that list are
	/// not seen.
	/// </summary>
	private bool initedEnemyData = false;
	private bool initedTrapData = false;

	public EnemiesInfos GetEnemyInfo(EnemiesId _id)
	{
		if (!initedEnemyData)
		{
			for (int i = 0; i < loadedEnemiesData.allEnemiesInfo.Count; i++)
			{
				// Duplicate ids keep the first entry in list order: if two entries share an id,
				// the second is skipped by this check.
				if (!enemyDataDictionary.ContainsKey(loadedEnemiesData.allEnemiesInfo[i].enemyId))
				{
					enemyDataDictionary.Add(loadedEnemiesData.allEnemiesInfo[i].enemyId, loadedEnemiesData.allEnemiesInfo[i]);
				}
			}
			
			initedEnemyData = true;
		}
		
		// An id absent from the data yields null, so callers must check the result.
		if (enemyDataDictionary.ContainsKey(_id))
		{
			return enemyDataDictionary[_id];
		}
		
		return null;
	}

	public EnemyBossInfo GetBossInfo (WhichLevel _level)
	{
		// Returns the first boss whose fromLevel equals _level, so a second boss for the same
		// level is never returned.
		for (int i = 0; i < loadedBossData.allBossInfo.Count; i++)
        {
			if (_level == loadedBossData.allBossInfo[i].fromLevel)
            {
                return loadedBossData.allBossInfo[i];
            }
        }
		
		return null;
	}

	public GameObject GetEnemyBossPrefab (string _prefabName)
	{
		// A name such as "X" loads the path "Boss/X" from a Resources folder; Resources.Load gives
		// null for a missing path.
		return Resources.Load<GameObject> ("Boss/" + _prefabName);
	}

	public LevelInfo GetLevelInfo(WhichLevel _level)
	{
		for (int i = 0; i < loadedLevelData.levelInfo.Count; i++)
		{
			if (_level == loadedLevelData.levelInfo[i].level)
			{
				return loadedLevelData.levelInfo[i];
			}
		}

		return null;
	}

	public StarsInfo GetStarsInfo(StarsType _type)
	{
		for (int i = 0; i < loadedStarsData.allStarsInfo.Count; i++ )
		{
			if (_type == loadedStarsData.allStarsInfo[i].starsType)
			{
				return loadedStarsData.allStarsInfo[i];
			}
		}
		return null;
	}

	public CollectablesInfo GetCollectablesInfo(LevelCollectablesType _type)
	{
		for (int i = 0; i < loadedCollectablesData.allCollectablesInfo.Count; i++)
		{
			if (_type == loadedCollectablesData.allCollectablesInfo[i].collectablesType)
			{
				return loadedCollectablesData.allCollectablesInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same lazy build as GetEnemyInfo, keyed by trapId; the first duplicate wins.
	/// </summary>
	public TrapsInfos GetTrapInfo(TrapsId _id)
	{
		if (!initedTrapData)
		{
			for (int i = 0; i < loadedTrapsData.allTrapsInfo.Count; i++)
			{
				if (!trapDataDictionary.ContainsKey(loadedTrapsData.allTrapsInfo[i].trapId))
				{
					trapDataDictionary.Add(loadedTrapsData.allTrapsInfo[i].trapId, loadedTrapsData.allTrapsInfo[i]);
				}
			}
			
			initedTrapData = true;
		}
		
		if (trapDataDictionary.ContainsKey(_id))
		{
			return trapDataDictionary[_id];
		}
		
		return null;
	}

	/// <summary>
	/// _level must equal an entry's level exactly; a level with no entry gives null, not the
	/// nearest lower one.
	/// </summary>
	public HorseModelInfo GetHorseModelInfo (int _level)
	{
		for (int i = 0; i < loadedHorseModelData.allHorseModelInfo.Count; i++)
		{
			if (_level == loadedHorseModelData.allHorseModelInfo[i].level)
			{
				return loadedHorseModelData.allHorseModelInfo[i];
			}
		}

		return null;
	}

	public HorseRiderModelInfo GetHorseRiderModelInfo (int _level)
	{
		for (int i = 0; i < loadedHorseRiderModelData.allRiderModelInfo.Count; i++)
		{
			if (_level == loadedHorseRiderModelData.allRiderModelInfo[i].level)
			{
				return loadedHorseRiderModelData.allRiderModelInfo[i];
			}
		}
		
		return null;
	}

	public WeaponModelInfo GetWeaponModelInfo (int _level)
	{
		for (int i = 0; i < loadedWeaponModelData.allWeaponModelInfo.Count; i++)
		{
			if ( _level == loadedWeaponModelData.allWeaponModelInfo[i].level)
			{
				return loadedWeaponModelData.allWeaponModelInfo[i];
			}
		}
		
		return null;
	}

}
