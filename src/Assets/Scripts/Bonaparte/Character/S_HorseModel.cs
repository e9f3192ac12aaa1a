/*
 * Exposes the horse bone that a rider's connector object is parented under.
 */
using UnityEngine;

public class S_HorseModel : MonoBehaviour
{
    public GameObject connectToRiderBone;

}
