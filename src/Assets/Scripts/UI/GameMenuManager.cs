/*
 * Pauses and resumes play by setting Time.timeScale to 0 or 1, and shows or hides the in-game
 * panels for revive, pause, stage clear and the shared leaderboard and subscribe panels. The pause
 * and revive toggles change the time scale along with their panel. Restart and back-to-menu hide
 * the pause panel while a confirmation message is open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using PelleVio;

public class GameMenuManager : MonoBehaviour {
    [SerializeField]
    GameObject RevivePanel;
    [SerializeField]
    GameObject GamePausePanel;

    [Header("Clear Stage & Win Stage")]
    [SerializeField]
    GameObject ClearStage;
    [SerializeField]
    ParticleSystem ClearStageParticleSystem;
    [SerializeField]
    GameObject WinStage;

    /// <summary>
    /// Write-only property: setting true freezes scaled time (timeScale 0) and setting false
    /// restores normal speed (timeScale 1).
    /// </summary>
    bool GamePause
    {
        set
        {
            if (value)
            {
                Time.timeScale = 0;
            }
            else if (!value)
            {
                Time.timeScale = 1;
            }
        }
    }

    void Start () {
		
	}
	
	void Update () {
		
	}

    /// <summary>
    /// Sets the same time scale as the GamePause setter, but is public and logs each call.
    /// </summary>
    [HideInInspector]
    public void ToggleGamePauseStatus(bool isPause)
    {
        Debug.Log("Toggle game pause status");
        if (isPause)
        {
            Time.timeScale = 0;
        }
        else
            Time.timeScale = 1;
    }
    /// <summary>
    /// Freezes time before showing the revive panel, so gameplay stays stopped while the player
    /// decides.
    /// </summary>
    public void ToggleRevive()
    {
        ToggleGamePauseStatus(true);
        RevivePanel.SetActive(true);
    }
    public void ToggleGamePause(bool isShow)
    {
        Debug.Log("Toggle game pause");
        GamePause = isShow;
        GamePausePanel.SetActive(isShow);
    }

    public void ToggleLeaderboard()
    {
        AbstractShareUIPanel<Leaderboard>.ShowPanel(delegate {
        }, null);
    }
    public void ToggleSubscribe()
    {
        AbstractShareUIPanel<SubscribeManager>.ShowPanel(delegate {
        }, delegate {
        });
    }
    /// <summary>
    /// The pause panel is hidden so it does not sit under the message; the second callback shows it
    /// again, which returns the player to the pause menu.
    /// </summary>
    public void ToggleRestartGame()
    {
        GamePausePanel.SetActive(false);
        Messager.ShowMessage("Replay Stage", "Are you sure you want to replay?", delegate {
        }, delegate
        {
            GamePausePanel.SetActive(true);
        });
    }
    public void BackToMenu()
    {
        GamePausePanel.SetActive(false);
        Messager.ShowMessage("Exit Game", "Are you sure you want back to menu?", delegate {

        }, delegate {
            GamePausePanel.SetActive(true);
        });
    }
    public void GameOver()
    {
        Debug.Log("%%%%% GameOver");
    }

    public void NextLevel()
    {
        Debug.Log("%%%%% Next Level");
        ToggleClearStage(false);
    }
    /// <summary>
    /// Checking isPlaying before Play or Stop keeps a repeated call from restarting the particle
    /// effect that is already running, or stopping one that has already stopped.
    /// </summary>
    public void ToggleClearStage(bool isShow)
    {
        if (isShow)
        {
            ClearStage.SetActive(true);
            if (!ClearStageParticleSystem.isPlaying)
            {
                ClearStageParticleSystem.Play();
            }
        }
        else if (!isShow)
        {
            ClearStage.SetActive(false);
            if (ClearStageParticleSystem.isPlaying)
            {
                ClearStageParticleSystem.Stop();
            }
        }
    }
}
