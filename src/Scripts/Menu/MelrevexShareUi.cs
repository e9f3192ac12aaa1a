/*
 * On initialization this panel pauses the game by setting Time.timeScale to zero and shows a
 * tutorial, creating it under this panel the first time and reactivating that same instance later.
 */
using UnityEngine;
using UnityEngine.UI;

public class MelrevexShareUi : AbstractShareUIPanel<MelrevexShareUi>
{
    [SerializeField]
    private GameObject tutorialPrefab;
    private GameObject tutorialRef;

    protected override void CleanUpPanel()
    {
      
    }

    protected override void Initialize()
    {
        OpenTutorial();

    }

    private void OpenTutorial()
    {
        Time.timeScale = 0;
        if (tutorialRef == null)
        {
            tutorialRef = Instantiate(tutorialPrefab, transform);
        }
        else
        {
            tutorialRef.SetActive(true);
        }
    }
  
}
