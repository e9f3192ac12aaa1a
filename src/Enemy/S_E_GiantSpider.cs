/*
 * Enemy that starts hidden and, the first time it is grounded, becomes visible, jumps to a roof
 * line near the top-left of the camera view and crawls right. Near 70% of the view width it drops
 * one web below itself. At 110%, just past the right edge, it stops crawling and is sent down at
 * droppingSpeed. isGrounded, thisRigidbody2D and the animations come from S_Enemy.
 */
using UnityEngine;

public class S_E_GiantSpider : S_Enemy
{
    [Header("GiantSpider")]
    [SerializeField]
    private GameObject spriteRendererObj;

    [SerializeField]
    private float speed = 2;

    [SerializeField]
    private float ViewportHeight = 0.89f; // default value is 0.89f. It's ratio to camera height

    [SerializeField]
    private float droppingSpeed = 5f;
    /// <summary>
    /// Makes the roof setup run only once; later groundings do not send the spider back to the
    /// roof.
    /// </summary>
    private bool initialSpawn = true;
    private bool onRoof;

    [SerializeField]
    private GameObject webPrefab;
    private GameObject web;

    private bool shotWeb;

    private void RoofClimbing()
    {
        // Viewport X 0.1 at height ViewportHeight; only X and Y are used, and the spider keeps its
        // own Z.
        Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, ViewportHeight, Camera.main.nearClipPlane));
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        // Clearing isGrounded and setting onRoof hands control to the crawl branch in
        // UponActivationUpdateCall.
        isGrounded = false;
        onRoof = true;
    }

    protected override void OnActivateEnemy()
    {
        spriteRendererObj.SetActive(false);
    }

    protected override void OnDeActivateEnemy()
    {
        
    }

    protected override void OnAttack()
    {
        
    }

    protected override void OnAttackByPlayer()
    {
        
    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();
        // Clearing onRoof stops the crawl and the web and drop checks after destruction.
        onRoof = false;
    }

    protected override void OnEnemyUnitDestroyed()
    {
        
    }

    protected override void UponActivationUpdateCall()
    {
        if (isGrounded && initialSpawn)
        {
            PlayMoveAnim();
            RoofClimbing();
            spriteRendererObj.SetActive(true);
            initialSpawn = false;
        }
        if (onRoof)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
            // True once X is within 0.5 world units of the 70% line or past it; shotWeb limits
            // this to one web.
            if (transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(0.7f, ViewportHeight, Camera.main.nearClipPlane)).x >= -0.5f && !shotWeb)
            {
                // The web spawns one unit below the spider and receives the level manager and this
                // spider as owner.
                GameObject webClone = Instantiate(webPrefab, transform.position - Vector3.up, Quaternion.identity);
                webClone.GetComponent<S_O_GiantSpiderWeb>().Initialize(levelManagerInst, this);
                shotWeb = true;
            }

            // Comparing with -0f is the same as 0, so this triggers once X reaches the 110% line.
            if (transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(1.1f, ViewportHeight, Camera.main.nearClipPlane)).x >= -0f)
            {
                PlayIdleAnim();
                onRoof = false;
                isGrounded = true;
                // Velocity is set directly, so the fall starts at exactly droppingSpeed.
                thisRigidbody2D.velocity = Vector2.down * droppingSpeed;
            }
        }
    }

    protected override void OnGrounded()
    {
        base.OnGrounded();
    }
}
