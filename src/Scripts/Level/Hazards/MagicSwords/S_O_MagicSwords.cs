using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_O_MagicSwords : S_Traps
{
    // this is the delay before the sword will launch at the player
    // if the player are at greater height than the intended position, it could be either 
    // because of random platform or because the player launched 
    // the player can use that to avoid fast fast hitting sword
    [SerializeField] private float delayBeforeShoot = 1f;

    // how fast will the sword rotate itself 
    [SerializeField] private float rotateSpeed = 500f;

    // how fast will the sword move from the sky to the player. 
    [SerializeField] private float swordMoveSpeed = 2f;

    /// <summary>
    /// How far below the aimed y the sword keeps flying before it disables itself.
    /// </summary>
    private float magicSwordExtraYPos = 3f;
    // reference to our boss
    private S_EBoss_LordDread lordDreadInst;

    // default sword spawn local position and rotation 
    private Vector3 defaultLocalPosition;
    private Quaternion defaultLocalRotation;



    // position we will launch the sword towards
    private Vector3 positionToGo;

    // will the sword rotate itself before it launch towards the player
    private bool shouldSpinSword = true;



    private float moveDuration = 4f;

    // is the sword being destroyed by the player. 
    private bool deflected;

    // can the sword be deflected by the player if the player destroy it.
    // the sword can only be deflected once it being launched towards the player
    private bool canDeflect;

    /// <summary>
    /// Reset on every enable so a re-enabled sword spins again and can't be deflected until
    /// launched.
    /// </summary>
    private void OnEnable()
    {
        canDeflect = false;
        deflected = false;
        shouldSpinSword = true;
        StartCoroutine(SpinSword());
    }

    protected override void Awake()
    {
        base.Awake();
        defaultLocalRotation = transform.localRotation;
        defaultLocalPosition = transform.localPosition;
    }

    public void Initialize(S_EBoss_LordDread _lordDreadInst, LevelManagers _levelManagerInst)
    {
        lordDreadInst = _lordDreadInst;
        this.levelManagerInst = _levelManagerInst;
    }

    // reposition the sword if the boss want the sword to spawn again
    public void RepositionSword()
    {
        transform.localPosition = defaultLocalPosition;
        transform.localRotation = defaultLocalRotation;
    }

    /// <summary>
    /// Clearing shouldSpinSword ends SpinSword on its next frame. The angle comes from atan2 of
    /// sword minus target, so local left points at the player: a target straight below gives 90
    /// degrees, and local left then points down.
    /// </summary>
    public IEnumerator AimAndLaunchSwordToPlayer()
    {
        shouldSpinSword = false;

        positionToGo = levelManagerInst.GetPlayerCurrentTransform().position;

        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2((this.gameObject.transform.position.y - positionToGo.y), (this.gameObject.transform.position.x - positionToGo.x)) * Mathf.Rad2Deg);

        yield return new WaitForSeconds(delayBeforeShoot);
        yield return MoveSwordToLocation();
    }

    // the motion of the sword first spawn from the sky. it rotate itself
    // before it launch towards the player
    IEnumerator SpinSword()
    {
        while (shouldSpinSword == true)
        {
            transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);

            yield return null;
        }
    }

    // the sword is aimed at the player, we make it move towards the player
    // until it passes below the aimed position, then it disables itself
    // unless the player deflected it
    IEnumerator MoveSwordToLocation()
    {
        canDeflect = true;

        // The sword stops magicSwordExtraYPos below the aimed y, e.g. aim at y 1 ends at y -2. A
        // deflection leaves without disabling it.
        while (this.gameObject.transform.position.y > positionToGo.y - magicSwordExtraYPos)
        {
            if (deflected == true) yield break;


            transform.Translate(Vector3.left * swordMoveSpeed * Time.deltaTime, Space.Self);
            yield return null;
        }

        if (deflected == false)
        {
            this.gameObject.SetActive(false);

        }
    }

    // move the sword back towards the boss if player destroy it 
    IEnumerator IEDeflectSwordToBoss()
    {
        // The direction was set by OnAttackByPlayer; the loop ends once x reaches the catch point,
        // then the boss takes damage.
        while (this.gameObject.transform.position.x < positionToGo.x)
        {
            transform.Translate(Vector3.left * swordMoveSpeed * Time.deltaTime, Space.Self);
            yield return null;
        }
        lordDreadInst.TakeDamage(lordDreadInst.ShootDamage);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The player is damaged even before launch, but only a launched sword disappears on contact.
    /// </summary>
    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(lordDreadInst.ShootDamage);
        
        if(canDeflect == true)
        {
            this.gameObject.SetActive(false);
        }
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _playerBullet)
    {
        // Before launch, bullets are ignored.
        if (canDeflect == false) return;

        deflected = true;
        positionToGo = lordDreadInst.GetDeflectCatchPoint().position;
        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2((this.gameObject.transform.position.y - positionToGo.y), (this.gameObject.transform.position.x - positionToGo.x)) * Mathf.Rad2Deg);
        StartCoroutine(IEDeflectSwordToBoss());
    }
}
