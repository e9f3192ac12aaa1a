/*
 * In Start, this swaps the Image's sprite for the one paired with the selected contest telco in
 * the serialized list. Awake caches the Image first, so it is ready by the time Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using PelleVio;

[RequireComponent(typeof(Image))]
public class S_DynamicImgToPlace : MonoBehaviour
{
    private Image thisImg;

    [SerializeField] TelcoToSpawnObj[] listOfObjToSpawnBaseOnTelco;

    [System.Serializable]
    public struct TelcoToSpawnObj
    {
        public TELCO_HOST whichTelco;
        public Sprite imgToPlace;
    }

    private void Awake()
    {
        thisImg = GetComponent<Image>();
    }

    // Start is called before the first frame update
    void Start()
    {
        int arrayLength = listOfObjToSpawnBaseOnTelco.Length;
        for (int i = 0; i < arrayLength; i++)
        {
            if (listOfObjToSpawnBaseOnTelco[i].whichTelco == PelleVio.PelleVio.Instance.SelectedContestTelco)
            {
                // There is no break, so if the telco appears more than once, the last matching
                // entry wins. With no match, the sprite set in the editor stays.
                thisImg.sprite = listOfObjToSpawnBaseOnTelco[i].imgToPlace;
            }
        }
    }
}
