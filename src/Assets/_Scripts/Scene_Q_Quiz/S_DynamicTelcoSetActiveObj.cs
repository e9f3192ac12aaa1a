/*
 * Each time this object is enabled, it hides itself if the selected contest telco appears anywhere
 * in the serialized list. Otherwise its active state is left unchanged.
 */
using UnityEngine;
using PelleVio;

public class S_DynamicTelcoSetActiveObj : MonoBehaviour
{
    [SerializeField] TELCO_HOST[] telcoToDeactivateObj;

    private void OnEnable()
    {
        int arrayLength = telcoToDeactivateObj.Length;

        for (int i = 0; i < arrayLength; i++)
        {
            if (telcoToDeactivateObj[i] == PelleVio.PelleVio.Instance.SelectedContestTelco)
            {
                gameObject.SetActive(false);
                break;
            }
        }
    }
}
