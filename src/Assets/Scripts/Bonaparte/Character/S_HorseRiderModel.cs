/*
 * Mounts a rider on a horse by reparenting the rider's connector under the horse's rider bone. If
 * character logic is given, it also passes that logic the spine's local Euler angles and the spine
 * object.
 */
using UnityEngine;

public class S_HorseRiderModel : MonoBehaviour
{
    public GameObject connectToHorseBoneObj;
    public GameObject riderSpine;
    public GameObject point001SpawnPos;

    private S_HorseModel horseInst;
    public void InitializeRider( S_HorseModel _horse , CharacterLogic _characterLogicInst = null)
    {
        horseInst = _horse;
        connectToHorseBoneObj.transform.SetParent( horseInst.connectToRiderBone.transform );
        if( _characterLogicInst != null )
            _characterLogicInst.SetCharacterAttackDefaultRotation( riderSpine.transform.localRotation.eulerAngles , riderSpine );


    }
}
