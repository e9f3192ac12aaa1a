/*
 * When enabled, takes a snapshot of the level score, resets the shown count to 0 and fills in the
 * high score: "-" in endless mode, otherwise the current score with the new-record label if it
 * reaches the stored high score. Update counts the text up with unscaled time, so the count still
 * runs while timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_DisplayScore : MonoBehaviour
{
    [SerializeField]
    private GameObject newRecordLabel;
    [SerializeField]
    private Text currentScoreTxt;
    [SerializeField]
    private Text highScoreTxt;
    [SerializeField]
    private float scoreLerpSpeed = 0.5f;

    [SerializeField]
    private C_LevelUIManager levelUIManagerInst;

    private float pointAnimTimer = 0f;
    private int displayedScore;
    private int savedDisplayedScore;
    private int currentScore;
    private float scorePrcComplete;

    private void OnEnable()
    {
        currentScore = levelUIManagerInst.GetCurrentScore();
        savedDisplayedScore = 0;
        displayedScore = savedDisplayedScore;
        pointAnimTimer = 0;
        currentScoreTxt.text = savedDisplayedScore.ToString();

        if (levelUIManagerInst.endless)
        {
            highScoreTxt.text = "-";
            return;
        }

        if(currentScore >= PelleVio.AccountManager.Instance.GetHighScore())
        {
            highScoreTxt.text = currentScore.ToString();
            newRecordLabel.SetActive(true);
        }
        else
        {
            highScoreTxt.text = PelleVio.AccountManager.Instance.GetHighScore().ToString();
        }
    }

    private void Update()
    {
        if(displayedScore != currentScore)
        {
            pointAnimTimer += Time.unscaledDeltaTime;
            scorePrcComplete = pointAnimTimer / scoreLerpSpeed;
            // Lerp clamps t at 1, so after scoreLerpSpeed seconds the shown value equals
            // currentScore and updates stop: with 0.5 s and a score of 1000, it shows 500 at 0.25
            // s.
            displayedScore = (int)Mathf.Lerp(savedDisplayedScore, currentScore, scorePrcComplete);
            currentScoreTxt.text = displayedScore.ToString();
        }
    }
}
