/*
 * Every time this is enabled, it sets the Image's sprite to the selected contest's logo, looking
 * up the Image only on the first enable.
 */
using UnityEngine;
using UnityEngine.UI;
using PelleVio;

[RequireComponent(typeof(Image))]
public class S_DynamicTelcoLogo : MonoBehaviour
{
    private Image thisImg;

    private void OnEnable()
    {
        if (thisImg == null)
        {
            thisImg = GetComponent<Image>();
        }
        thisImg.sprite = PelleVio.PelleVio.Instance.GetSelectedContestLogo();
    }
}
