/*
 * Shows a floating gain marker. The score overload resets the marker to its starting local
 * position, hides the icon and shows text such as "+50" for 50. The collectable overload hides the
 * text and shows the icon only for a health potion.
 */
using UnityEngine;

public class S_PlayerGainDisplay : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer icon;
    [SerializeField]
    private TextMesh scoreTxt;

    private Vector3 defaultDisplayPos;

    private void Awake()
    {
        defaultDisplayPos = transform.localPosition;
    }

    public void RepositionDisplayAndPlayAnim( int _score )
    {
        scoreTxt.gameObject.SetActive( true );
        icon.gameObject.SetActive( false );
        transform.localPosition = defaultDisplayPos;
        scoreTxt.text = "+" + _score.ToString();
    }

    public void RepositionDisplayAndPlayAnim(LevelCollectablesType _collectableType )
    {
        scoreTxt.gameObject.SetActive(false);
        if (_collectableType == LevelCollectablesType.HEALTH_POTION)
            icon.gameObject.SetActive(true);
    }

    private void DeactivateGameObject()
    {
        gameObject.SetActive(false);
    }
}
