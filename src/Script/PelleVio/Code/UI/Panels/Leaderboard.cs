/*
 * Leaderboard panel built on AbstractShareUIPanel. Each ShowPanel clears old rows, shows the
 * player's name and high score, requests the leaderboard from the server and adds one row per
 * entry, then plays the rider's galloping animation. The prize panel is loaded once from the
 * selected contest telco's resource path and kept for OpenPrizeListPanel.
 */
using UnityEngine;
using UnityEngine.UI;

using PelleVio;
using Random = UnityEngine.Random;
using System;

public class Leaderboard : AbstractShareUIPanel<Leaderboard> {
    #region Panel Game Objects
    [SerializeField] private S_CombineCharacterModelOnly characterModel = null;
    [Header("Current player info")]

    [SerializeField] private Text currentPlayerName = null;
    [SerializeField] private Text currentHighScore = null;
    [Space(20)]
    [SerializeField] private GameObject LeaderboardChildPref = null;

    [SerializeField] private Transform ContentPanel = null;

    [SerializeField] private Transform prizePanelSpawnPos = null;
    private GameObject prizeList = null;
    #endregion

    #region Override
    protected override void OnShowPanel() {
        characterModel.PlayAnimation(CharacterModelAnimationType.GALLOPING);
        // The prize panel is instantiated only on the first show, and later shows reuse the same
        // object.
        if (prizeList == null) {
            prizeList = Instantiate(Resources.Load(Singleton<PelleVio.PelleVio>.Instance.GetSelectedContestTelcoData().PrizePanelPath) as GameObject, prizePanelSpawnPos);
        }

        if (AccountManager.Instance.GetAccount() != null) {
            currentPlayerName.text = AccountManager.Instance.GetAccount().name;
            currentHighScore.text = AccountManager.Instance.GetHighScore().ToString();
        }
    }

    protected override void Initialize() {
        LoadingPanel.Loading = true;

        if (AccountManager.Instance.GetAccount() != null) {
            currentPlayerName.text = AccountManager.Instance.GetAccount().name;
            currentHighScore.text = AccountManager.Instance.GetHighScore().ToString();
        }

        MelrevexAPI.CreateAPI().GetLeaderboard((result) => {
            // Rows are ranked by list order: index 0 shows rank 1, and the first ten entries show
            // the finalist marker instead of the rank badge.
            for (int i = 0; i < result.data.leaderboard.Count; i++) {
                var entry = Instantiate(LeaderboardChildPref, ContentPanel).GetComponent<LeaderboardChild>();

                var userDetail = result.data.leaderboard[i];

                if (i < 10) {
                    entry.Rank.SetActive(false);
                    entry.Finalist.SetActive(true);
                }
                else {
                    entry.Rank.SetActive(true);
                    entry.Finalist.SetActive(false);
                }

                entry.Name.text = userDetail.name;
                entry.RankText.text = (i + 1).ToString();
                // Forces each row to unit scale whatever the prefab's own scale.
                entry.transform.localScale = Vector3.one;
            }
            LoadingPanel.Loading = false;
        }, (error) => {
            LoadingPanel.Loading = false;
            // Retry sends the request again; declining closes both the message and the panel.
            Messager.ShowMessage("Leaderboard", "Unable to get Leadboard, retry?", () => {
                Initialize();
            }, () => {
                Messager.CloseMessage();
                ClosePanel();
            });
        });
    }

    /// <summary>
    /// Destroys every existing row; ShowPanel calls this before Initialize, so repeated opens do
    /// not stack rows.
    /// </summary>
    protected override void CleanUpPanel() {
        foreach (Transform t in ContentPanel) {
            Destroy(t.gameObject);
        }
    }
    #endregion 

    #region Button
    public void OpenPrizeListPanel() {
        if(prizeList != null) {
            prizeList.gameObject.SetActive(true);
        }
    }
    #endregion
}
