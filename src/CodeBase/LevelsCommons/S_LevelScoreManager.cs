/*
 * Holds the level score in a SecureInt together with a combo multiplier between 0 and
 * maxMultiplier. Enemy kills score base × multiplier; the multiplier starts at 0, so a kill before
 * any AddCurrentMultiplier adds 0. A medium enemy worth 100 at multiplier 3 adds 300. Bonus
 * amounts are added unmultiplied. Each gain is shown above the player.
 */
using UnityEngine;

/// <summary>
/// Level score manager.
/// Controls the level score change.
/// </summary>
public class S_LevelScoreManager : MonoBehaviour
{
    [SerializeField]
    private LevelManagers levelManagerInst;
    [SerializeField]
    private int smallEnemyScore;
    [SerializeField]
    private int mediumEnemyScore;
    [SerializeField]
    private int largeEnemyScore;
    [SerializeField]
    private int maxMultiplier = 10;

    private SecureInt levelScore = new SecureInt(0);
    private int currentMultiplier;
    private int totalScoreGain;

    public int GetCurrentScore() { return levelScore.Value; } 

    /// <summary>
    /// The combo animation plays only when the multiplier actually grows; at the cap it stays
    /// unchanged.
    /// </summary>
    public void AddCurrentMultiplier()
    {
        if (currentMultiplier >= maxMultiplier)
        {
            currentMultiplier = maxMultiplier;
        }
        else
        {
            currentMultiplier++;
            levelManagerInst.levelUIManager.PlayComboAnimation(currentMultiplier);
        }
    }

    public void ResetCurrentMultiplier() 
    {
        currentMultiplier = 0;
        levelManagerInst.levelUIManager.PlayComboAnimation(currentMultiplier);
    }

    /// <summary>
    /// Each kill is logged with the multiplier used; an enemy type outside the three cases adds
    /// nothing and is not logged.
    /// </summary>
    public void AddScore(EnemyType _enemyType)
    {
        switch (_enemyType)
        {
            case EnemyType.SMALL_ENEMY:
                GainScore(smallEnemyScore);
                Singleton<MelrevexLogManager>.Instance.LogScore(EnemyType.SMALL_ENEMY, currentMultiplier);
                break;
            case EnemyType.MEDIUM_ENEMY:
                GainScore(mediumEnemyScore);
                Singleton<MelrevexLogManager>.Instance.LogScore(EnemyType.MEDIUM_ENEMY, currentMultiplier);
                break;
            case EnemyType.LARGE_ENEMY:
                GainScore(largeEnemyScore);
                Singleton<MelrevexLogManager>.Instance.LogScore(EnemyType.LARGE_ENEMY, currentMultiplier);
                break;
        }
    }

    /// <summary>
    /// The player check lets bonus score be added before the character exists or after it is gone.
    /// </summary>
    public void AddScore(int _amount)
    {
        levelScore.Add(_amount);

        if (levelManagerInst.currentCharacterLogicInst != null)
        {
            levelManagerInst.currentCharacterLogicInst.DisplayPlayerScoreGain(_amount);
        }
    }

    public void DeductScore()
    { 
    
    }

    private void GainScore(int _scoreToGain)
    {
        totalScoreGain = _scoreToGain * currentMultiplier;
        levelScore.Add(totalScoreGain);
        levelManagerInst.currentCharacterLogicInst.DisplayPlayerScoreGain(totalScoreGain);
    }
}
