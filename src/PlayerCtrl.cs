/*
 * Drives the ball. A touch starts aiming with an arrow, dragging sets direction and power, and
 * lifting the finger fires the rigidbody unless the arrow points into the lower half. After a
 * shot, speed decays each frame, and the game ends when the ball stops or leaves the bounds.
 * Shared state lives on GameCtrl._instance (IsShoot, IsPause, IsGameOver). Entering the door
 * scores and loads the next level's settings.
 */
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{
    UISprite ball;
    public GameObject tw;
    GameObject arrowPfb;
    GameObject arrow;

    Rigidbody rig;

    public int ridus;
    public float speed;
    /// <summary>
    /// Speed is kept in hundredths of a velocity unit. At 50 per second, a shot at 250 takes 5
    /// seconds to reach zero.
    /// </summary>
    readonly float Dspeed = 50;   //减速度
    /// <summary>
    /// Ensures StartTime is called only on the first touch of a shot cycle. It is cleared when a
    /// shot fires or the ball is reset, but not when an aim is cancelled.
    /// </summary>
    bool IsTime;

    /// <summary>
    /// Screen position where the current touch began; the drag vector is measured from it.
    /// </summary>
    Vector3 startPoint = Vector3.zero;

    private void Awake()
    {
        ball=transform.Find("Ball").GetComponent<UISprite>();
        tw = transform.Find("TW").gameObject;
        // Resources.Load returns null if no prefab exists at this path, and ShowArrow would then
        // have nothing to clone.
        arrowPfb = Resources.Load("Prefab/Arrow") as GameObject;
        rig = GetComponent<Rigidbody>();
        //设置拖尾显示层数，解决被挡住问题
        tw.GetComponent<Renderer>().sortingOrder = 1;
    }

    /// <summary>
    /// Removes any aiming arrow left on screen when the application's pause state changes.
    /// </summary>
    private void OnApplicationPause()
    {
        if (arrow != null)
        {
            Destroy(arrow);
        }
    }

    private void Update()
    {
        // While paused or after game over, any arrow is removed. No input handling, bounds check
        // or deceleration runs in that case.
        if (GameCtrl._instance.IsGameOver || GameCtrl._instance.IsPause)
        {
            if (arrow != null)
            {
                Destroy(arrow);
            }
            return;
        }

        // Touch input is read only while no shot is in flight.
        if (!GameCtrl._instance.IsShoot)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    tw.SetActive(true);
                    AudioCtrl._instance.PlaySound(6, false);
                    ShowArrow();
                    // Each new aim starts at speed 100, the minimum power, before any drag.
                    speed = 100;
                    startPoint = Input.GetTouch(0).position;
                    if (!IsTime)
                    {
                        GameCtrl._instance.StartTime();
                        IsTime = true;
                    }
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Input.mousePosition is read here, which Unity fills from the first touch by
                    // default. The vector points from the finger back to the start point, so the
                    // ball flies opposite to the drag.
                    Vector3 v3 = startPoint - Input.mousePosition;
                    float angle = Vector3.Angle(Vector3.up, v3);
                    // Angle alone gives 0 to 180 degrees, and the sign of the cross product's z
                    // makes it signed. For example, v3 = (-1,0,0) gives cross z = 1, so the angle
                    // is +90 and the arrow turns to point left.
                    angle *= Mathf.Sign(Vector3.Cross(Vector3.up, v3).z);
                    arrow.transform.localEulerAngles = new Vector3(0, 0, angle);

                    float distance = Vector3.Distance(startPoint, Input.mousePosition);


                    // Drag length maps to power. Up to 50 pixels gives arrow scale 0.3 and speed
                    // 100; 200 or more gives scale 1 and speed 250. In between both grow linearly,
                    // so 125 pixels gives scale 0.3+75*0.7/150 = 0.65 and speed 175.
                    if (distance <= 50)
                    {
                        arrow.transform.Find("JT").localScale = new Vector3(1, 0.3f, 1);
                        speed = 100;
                    }
                    else if (distance >= 200)
                    {
                        arrow.transform.Find("JT").localScale = new Vector3(1, 1, 1);
                        speed = 250;
                    }
                    else
                    {
                        arrow.transform.Find("JT").localScale = new Vector3(1, 0.3f + (distance - 50) * 0.7f / 150, 1);
                        speed = (int)distance + 50;
                    }
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    AudioCtrl._instance.PlaySound(7, false);
                    Destroy(arrow);
                    // The destroyed arrow's transform is still readable this frame. A z angle from
                    // 90 to 270 means the arrow points sideways or down; the shot is cancelled and
                    // the player may aim again.
                    if (arrow.transform.eulerAngles.z >= 90 && arrow.transform.eulerAngles.z <= 270)
                    {
                        GameCtrl._instance.IsShoot = false;
                        return;
                    }
                    IsTime = false;
                    // The launch direction is the arrow's up vector, scaled by speed/100. For
                    // example, speed 175 gives a magnitude of 1.75.
                    rig.velocity = arrow.transform.up * (speed / 100);
                    GameCtrl._instance.IsShoot = true;
                }
            }

        }
        //额外控制特殊情况
        if (Mathf.Abs(transform.localPosition.x) > 500
            || Mathf.Abs(transform.localPosition.y) > 900)
        {
            // Reached when the ball is more than 500 from the parent's origin in x, or more than
            // 900 in y.
            rig.velocity = Vector3.zero;
            GameCtrl._instance.GameOver();
        }
        // A fired ball that has come to rest ends the game. Deceleration zeroes the velocity once
        // speed runs out, so this check catches it on the next frame.
        if (GameCtrl._instance.IsShoot && rig.velocity == Vector3.zero)
        {
            rig.velocity = Vector3.zero;
            GameCtrl._instance.GameOver();
        }
        Deceleration();
    }

    /// <summary>
    /// 控制减速
    /// </summary>
    void Deceleration()
    {
        // The direction comes from the rigidbody, so bounces still turn the ball, but the
        // magnitude is overwritten with speed/100 every frame. When no shot is in flight, the else
        // branch pins the ball in place while aiming.
        if (GameCtrl._instance.IsShoot && speed > 0)
        {
            speed -= Dspeed * Time.deltaTime;
            rig.velocity = Vector3.Normalize(rig.velocity) * speed/100;
        }
        else
        {
            rig.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// On entering a Door trigger, the trail is hidden, the score is added, the level ID advances
    /// and the new level's settings are applied, then the ball stops.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Door"))
        {

            tw.SetActive(false);
            GameCtrl._instance.AddScore();
            GameCtrl._instance.ChangeID();
            GameCtrl._instance.SetLevMge();
            rig.velocity = Vector3.zero;
        }
    }

    private void OnCollisionExit(Collision col)
    {
        // Leaving an RQ collider cuts the remaining speed to 30%, so 200 becomes 60. The other
        // tags only play sounds.
        if (col.collider.tag.Equals("RQ"))
        {
            speed *= 0.3f;
        }
        else if (col.collider.tag.Equals("MZ"))
        {
            AudioCtrl._instance.PlayBtnSound(5);
        }
        else if (col.collider.tag.Equals("GG"))
        {
            AudioCtrl._instance.PlayBtnSound(2);
        }
    }

    void ShowArrow()
    {
        // The arrow is parented to the ball's parent rather than the ball, and placed at the
        // ball's local position.
        arrow= Instantiate(arrowPfb, transform.parent);
        arrow.transform.localPosition = transform.localPosition;
        arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// The speed set here is replaced by 100 when the next touch begins.
    /// </summary>
    public void SetBall(int _ridus, int _speed)
    {
        ridus = _ridus;
        speed = _speed;

        InitBall();
    }

    void InitBall()
    {
        // The sprite is sized to the diameter and the collider to the radius; radius 30 gives a
        // 60×60 sprite. The ball then returns to (0,-500) and a new shot cycle begins.
        ball.width = 2 * ridus;
        ball.height = 2 * ridus;
        GetComponent<SphereCollider>().radius = ridus;

        transform.localPosition = new Vector3(0, -500, 0);
        GameCtrl._instance.IsShoot = false;
        IsTime = false;
    }

}
