/*
 * Builds the player's gameplay character from a horse, rider and weapon prefab, each chosen by a
 * level from the CharacterLogic's level manager and parented under playerModelParent. Nothing
 * happens until CombinePlayerCharacterModel is called. It caches the CharacterLogic, hooks the
 * weapon glow toggle to its spear-range event, spawns the three parts in order, then has the level
 * manager reactivate the character. The order matters because the rider is initialized with the
 * spawned horse and the weapon with the spawned rider.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterLogic))]
public class S_CombineCharacterParts : MonoBehaviour
{
    [SerializeField] Transform playerModelParent;

    CharacterLogic characterLogicInst;

    Transform characterAttackSpineRotation;

    S_HorseModel currentHorseModel;
    S_HorseRiderModel currentRiderModel;
    S_WeaponModel currentWeaponModel;

    public void CombinePlayerCharacterModel()
    {
        characterLogicInst = GetComponent<CharacterLogic>();
        // The subscription is made before the weapon exists. Until then, the handler's null checks
        // make it do nothing.
        characterLogicInst.SetActiveSpearRangeEffect += SetActiveWeaponGlowEffect;

        SpawnHorseModel();
        SpawnHorseRiderModel();
        SpawnWeaponModel();

        characterLogicInst.levelManagerInst.ReactivateCharacter();
    }

    void SpawnHorseModel()
    {
        currentHorseModel = Instantiate(Singleton<G_StaticDatas>.Instance.GetHorseModelInfo(characterLogicInst.levelManagerInst.GetPlayerHorseLevel()).horsePrefab, playerModelParent).GetComponent<S_HorseModel>();
    }

    void SpawnHorseRiderModel()
    {
        currentRiderModel = Instantiate(Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(characterLogicInst.levelManagerInst.GetPlayerHorseRiderLevel()).riderPrefab, playerModelParent).GetComponent<S_HorseRiderModel>();
        currentRiderModel.InitializeRider(currentHorseModel, characterLogicInst);
    }

    void SpawnWeaponModel()
    {
        WeaponModelInfo weaponModelInfo = Singleton<G_StaticDatas>.Instance.GetWeaponModelInfo(characterLogicInst.levelManagerInst.GetPlayerWeaponLevel());
        currentWeaponModel = Instantiate(weaponModelInfo.weaponPrefab, playerModelParent).GetComponent<S_WeaponModel>();
        // If the weapon prefab has no S_WeaponModel, the instance stays in the scene uninitialized
        // and the glow handler keeps doing nothing.
        if (currentWeaponModel == null)
        {
            return;
        }
        currentWeaponModel.InitializeWeaponModel(currentRiderModel);
    }

    void SetActiveWeaponGlowEffect(bool _value)
    {
        if (currentWeaponModel != null && currentWeaponModel.glowEffect != null)
        {
            currentWeaponModel.glowEffect.SetActive(_value);
        }
    }
}
