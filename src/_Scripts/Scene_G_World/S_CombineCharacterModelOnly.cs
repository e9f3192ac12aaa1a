/*
 * Builds a display-only copy of the player's horse, rider and weapon from the levels stored in
 * AccountManager, then plays one of three named animator states. Awake does everything at once: it
 * spawns the parts under playerModelParent, toggles that parent off and on, then plays
 * animationToPlay. The rider is given null instead of a CharacterLogic, so no gameplay logic is
 * attached. Other code can change the pose later through the public PlayAnimation overload, which
 * stores the new choice before playing it.
 */
using PelleVio;
using UnityEngine;

public class S_CombineCharacterModelOnly : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] CharacterModelAnimationType animationToPlay;
    [SerializeField] Transform playerModelParent;

    S_HorseModel currentHorseModel;
    S_HorseRiderModel currentRiderModel;
    S_WeaponModel currentWeaponModel;

    void Awake()
    {
        CombinePlayerCharacterModel();
        ReactivateModel();
        PlayAnimation();
    }

    public void CombinePlayerCharacterModel()
    { 
        SpawnHorseModel();
        SpawnHorseRiderModel();
        SpawnWeaponModel();
    }

    public void PlayAnimation(CharacterModelAnimationType _anim)
    {
        animationToPlay = _anim;
        PlayAnimation();
    }

    void ReactivateModel()
    {
        // Turning the parent off and back on fires OnDisable and OnEnable on the newly spawned
        // children. Any enable-time setup on those parts therefore runs again once all three
        // exist.
        playerModelParent.gameObject.SetActive(false);
        playerModelParent.gameObject.SetActive(true);
    }

    void PlayAnimation()
    {
        switch (animationToPlay)
        {
            case CharacterModelAnimationType.GALLOPING:
                anim.Play("Galloping");
                break;
            case CharacterModelAnimationType.VICTORY:
                anim.Play("Victory");
                break;
            case CharacterModelAnimationType.DEATH:
                anim.Play("Death");
                break;
            // Any other enum value leaves the animator in whatever state it is already in.
            default:
                break;
        }
    }

    void SpawnHorseModel()
    {
        currentHorseModel = Instantiate(Singleton<G_StaticDatas>.Instance.GetHorseModelInfo(Singleton<AccountManager>.Instance.GetHorseLevel()).horsePrefab, playerModelParent).GetComponent<S_HorseModel>();
    }

    void SpawnHorseRiderModel()
    {
        currentRiderModel = Instantiate(Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(Singleton<AccountManager>.Instance.GetRiderLevel()).riderPrefab, playerModelParent).GetComponent<S_HorseRiderModel>();
        currentRiderModel.InitializeRider(currentHorseModel, null);
    }

    void SpawnWeaponModel()
    {
        WeaponModelInfo weaponModelInfo = Singleton<G_StaticDatas>.Instance.GetWeaponModelInfo(Singleton<AccountManager>.Instance.GetWeaponLevel());
        currentWeaponModel = Instantiate(weaponModelInfo.weaponPrefab, playerModelParent).GetComponent<S_WeaponModel>();
        if (currentWeaponModel == null)
        {
            return;
        }
        // The weapon attaches to the rider spawned just before it, so the rider must be spawned
        // first.
        currentWeaponModel.InitializeWeaponModel(currentRiderModel);
    }
}
