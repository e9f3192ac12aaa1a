/*
 * Builds a wheel of buttons around this object, rotates it with vertical mouse movement while the
 * left button is held, and snaps it to the nearest 90-degree position once the button is released.
 * Start places one prefab per WheelButtonData evenly on a circle of radius 40. UniRx streams set
 * isDraging and call RotateMenu each frame of a drag. Update schedules Snapping while no drag is
 * active. zRotation times forceMultiplier gives the wheel's z angle, and Snapping writes the
 * snapped angle back into zRotation.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;

[System.Serializable]
public class WheelButtonData
{
    public Sprite sprite;
    public WheelMenuButton.MenuButton action;
}
public class WheelMenu : MonoBehaviour
{
    [SerializeField] List<WheelButtonData> WheelButtonDataInfoList;
    [SerializeField] GameObject menuPref;
    List<GameObject> childAry = new List<GameObject>();
    public float forceMultiplier;
    public float snappingForce;

    Quaternion _right;
    Quaternion _left;
    Quaternion _up;
    Quaternion _down;
    bool isDraging = false;
    float zRotation;

    private void Awake()
    {
        _left = Quaternion.Euler(0, 0, 180);
        _right = Quaternion.Euler(0, 0, 0);
        _up = Quaternion.Euler(0, 0, 90);
        _down = Quaternion.Euler(0, 0, 270);
        var mouseDown = Observable.EveryUpdate().Where(x => Input.GetMouseButtonDown(0)); // Drag start
        var mouseUp = Observable.EveryUpdate().Repeat().Where(x => Input.GetMouseButtonUp(0)); // Drag end

        // Skips frames until a left-button press, emits every frame until release, then Repeat
        // resubscribes for the next press, so RotateMenu runs once per frame while the button is
        // held.
        Observable.EveryUpdate()
            .SkipUntil(mouseDown)
            .TakeUntil(mouseUp)
            .Repeat()
            .Subscribe(x => {
            isDraging = true;
            RotateMenu(Input.GetAxis("Mouse Y"));


        }).AddTo(this);

        mouseUp.Subscribe(x => { isDraging = false; }).AddTo(this);

    }
    /// <summary>
    /// Each 90-degree sector snaps to its centre: [315,45) to 0, [45,135) to 90, [135,225) to 180,
    /// [225,315) to 270. RotateTowards moves at most snappingForce degrees per call. Example: z =
    /// 100 with snappingForce 5 becomes 95.
    /// </summary>
    void Snapping(){
        if (transform.eulerAngles.z < 45 && transform.eulerAngles.z >= 0)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _right, snappingForce);
        }
        if (transform.eulerAngles.z < 360 && transform.eulerAngles.z >= 315)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _right, snappingForce);
        }
        if (transform.eulerAngles.z < 225 && transform.eulerAngles.z >= 135)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _left, snappingForce);
        }
        if (transform.eulerAngles.z < 135 && transform.eulerAngles.z >= 45)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _up, snappingForce);
        }
        if (transform.eulerAngles.z < 315 && transform.eulerAngles.z >= 225)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _down, snappingForce);
        }

        foreach (GameObject child in childAry)
        {
            // Resets every child's world rotation after the parent turns, so the button icons stay
            // upright.
            child.transform.eulerAngles = Vector3.one;
        }

        // Dividing by forceMultiplier keeps zRotation * forceMultiplier equal to the snapped
        // angle, so the next drag continues from where the wheel now sits.
        zRotation = transform.eulerAngles.z / forceMultiplier;
    }
    private void Start()
    {
        for (int i = 0; i < WheelButtonDataInfoList.Count; i++)
        {
            var pData = WheelButtonDataInfoList[i];
            // Spreads the buttons evenly by index. Example: with 4 entries, i = 1 gives angle π/2,
            // so the offset is (40, 0), to the right of the centre; i = 0 gives (0, 40), straight
            // up.
            var angle = ((i * 1.0) / WheelButtonDataInfoList.Count) * Mathf.PI * 2;

            var x = Mathf.Sin((float)angle) * 40;
            var y = Mathf.Cos((float)angle) * 40;
            Vector3 pos = new Vector3(x, y, 0) + this.gameObject.transform.position;
            var t = Instantiate(menuPref, this.gameObject.transform);
            t.transform.position = pos;
            t.GetComponent<WheelMenuButton>().Setup(pData.sprite,pData.action);
            childAry.Add(t);
        }

    }

    Vector3 RandomCircle(Vector3 center, float radius, int position)
    {
        //Random Angle
        float ang = position * 360;

        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }

    /// <summary>
    /// Accumulates the mouse delta, so the wheel's angle is the running total scaled by
    /// forceMultiplier, not the latest delta alone.
    /// </summary>
    void RotateMenu(float positionY)
    {
        zRotation += positionY;
        this.gameObject.transform.eulerAngles = new Vector3(0, 0, zRotation * forceMultiplier);

        foreach (GameObject child in childAry)
        {
            child.transform.eulerAngles = Vector3.one;

        }
    }
    void Update()
    {
        // Schedules Snapping 0.01 seconds later on every frame without a drag, so snapping keeps
        // nudging the wheel until it reaches its sector's angle.
        if (!isDraging)
        {
            Invoke("Snapping", .01f);
        }
    }
}
