/*
 * On Awake, this fills the two TNC text fields from TextAsset files under Resources. TELDERIA gets
 * its own two-part text. Every other telco gets the single dialog text, and the second field is
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using PelleVio;

public class S_DynamicTelcoTNC : MonoBehaviour
{
    [SerializeField] Text firstTNCText;
    [SerializeField] Text secondTNCText;

    private void Awake()
    {
        TELCO_HOST selectedTelco = PelleVio.PelleVio.Instance.SelectedContestTelco;

        if (selectedTelco == TELCO_HOST.TELDERIA)
        {
            firstTNCText.text = Resources.Load<TextAsset>("TNC/TelderiaTNCPt1").text;
            secondTNCText.text = Resources.Load<TextAsset>("TNC/TelderiaTNCPt2").text;
        }
        else
        {
            firstTNCText.text = Resources.Load<TextAsset>("TNC/DialogTNCPt1").text;
            secondTNCText.text = "";
        }
    }
}
