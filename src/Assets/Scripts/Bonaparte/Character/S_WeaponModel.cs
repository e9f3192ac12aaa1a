/*
 * Hides the glow effect if there is one and moves point001 under the rider's spawn point, so it
 * follows the rider.
 */
using UnityEngine;

public class S_WeaponModel : MonoBehaviour
{
    public GameObject point001;
    public GameObject glowEffect;

    public void InitializeWeaponModel(S_HorseRiderModel _horseRider )
    {
        if (glowEffect != null)
            glowEffect.SetActive(false);
        point001.transform.SetParent(_horseRider.point001SpawnPos.transform);

    }
}
