/*
 * Steers an object toward Hero1Obj and around colliders on the layers named in Colliders, through
 * UpdateManager's UpdateMe. Every fifteenth update, it casts a 100-unit ray toward the target and
 * ignores its own collider. If the ray is blocked, it rotates the heading in DeltaUvorot steps
 * until a ray returns a single hit. Between checks it keeps moving on the last chosen heading
 * while the target is beyond MinDistance. Trigger contacts push it away from overlapping objects
 * and start the ZombieScr attack animation, except for TypeZombie 17.
 */
using UnityEngine;

public class MovingAvoidObject : OverridableMonoBehaviour
{
    public Transform target;
    public string[] Colliders;
    public int DeltaUvorot = 30;
    public Vector3 DeltaXYCenter;
    bool rayhit;
    int layer_mask;
    Vector3 targetDirectionV, blockDirectionV;
    float blockDirectionA, targetDirectionA;
    RaycastHit2D hit;
    RaycastHit2D[] hits;
    bool CanMove;
    ZombieScr _ZombieScr;
    public float moveSpeed = 4000f, MinDistance = 2000f;
    public bool ToggleOn = true;
    Transform Me;
    GeneralScr GeneralScr;
    RaycastHit2D[] _newrays;
    RaycastHit2D[] hits2;
    int UvorotSign = 1,    Timer;
    void Start()
    {
        // A random offset from 0 to 14 spreads the raycast frames across objects. For example,
        // with Timer 7, the first check waits 8 updates. Until then, CanMove stays false.
        Timer += Random.Range(0, 15);

        target = GameObject.Find("Hero1Obj").transform;
        layer_mask = LayerMask.GetMask(Colliders);

        _ZombieScr = GetComponent<ZombieScr>();
        Me = transform;
        GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
    }
    /// <summary>
    /// Returns the average position of the hit objects. It is only called after checking that hits
    /// is non-empty, so the division is never by zero.
    /// </summary>
    Vector3 GetAllHitsV3(ref RaycastHit2D[] _hits)
    {
        Vector3 _avg = new Vector3();
        for (int i = 0; i < _hits.Length; i++)
        {
            _avg += _hits[i].collider.gameObject.transform.position;
        }
        _avg /= _hits.Length;
        return _avg;
    }
    /// <summary>
    /// Replaces the array with a copy that lacks the first hit on this GameObject, so the object
    /// does not block itself.
    /// </summary>
    void CheckRaycastAll(ref RaycastHit2D[] _rays)
    {
        for (int i = 0; i <  _rays.Length; i++)
        {
            if (_rays[i].collider.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                _newrays = new RaycastHit2D[_rays.Length - 1];
                int _ind = 0;
                for (int j = 0; j < _rays.Length; j++)
                {
                    if (j != i)
                        _newrays[_ind++] = _rays[j];
                }
                _rays = _newrays;
                break;
            }
        }
    }
    bool CheckRaycast(ref RaycastHit2D[] _rays)
    {
        if (_rays.Length - 1 == 0 )
            return false;
        return true;
    }
    public override void UpdateMe()
    {
        if (target != null )
        {
            // Steering runs during multiplayer or when the game is not paused. Timer advances only
            // then.
            if (GeneralScr.isMultiplayer || !GeneralScr.isPaused)
            {
                if (Timer % 15 == 0)
                {
                    targetDirectionV = (target.position - Me.position).normalized;
                    targetDirectionA = UniScrs.FindDegree(targetDirectionV);
                    hits = Physics2D.RaycastAll(Me.position, targetDirectionV, 100, layer_mask);
                    CheckRaycastAll(ref hits);
                    CanMove = true;
                    if (hits.Length != 0)
                    {
                        CanMove = false;
                        blockDirectionV = (GetAllHitsV3(ref hits) - Me.position).normalized;
                        blockDirectionA = UniScrs.FindDegree(blockDirectionV);
                        // The sign of the angle from the blocker direction to the target direction
                        // picks the turn direction. Each search then keeps turning the same way.
                        UvorotSign = (int)Mathf.Sign(Vector3.SignedAngle(blockDirectionV, targetDirectionV, new Vector3(0, 0, 1)));
                        // Tries up to 360/DeltaUvorot headings, for example 12 with the default of
                        // 30. If none is clear, CanMove stays false until the next check.
                        for (int i = 0; i < 360; i += DeltaUvorot)
                        {
                            targetDirectionA += UvorotSign * DeltaUvorot;
                            hits2 = Physics2D.RaycastAll(Me.position, UniScrs.AngleToVector3(targetDirectionA), 100, layer_mask);
                            // These rays are not filtered, so a result of exactly one hit counts
                            // as clear.
                            if (hits2.Length - 1 == 0 )
                            {
                                CanMove = true;
                                break;
                            }
                        }

                    }
                }
                Timer++;
                if (CanMove && ToggleOn)
                {
                    if (UniScrs.SqrtDistance2(Me.position,target.position) > MinDistance)
                    {
                        // DeltaXYCenter shifts the goal point. The step is moveSpeed*30 per
                        // second.
                        Me.position = Vector2.MoveTowards(Me.position, Me.position + UniScrs.AngleToVector3(targetDirectionA) * 100 + DeltaXYCenter, moveSpeed * Time.deltaTime * 30);
                    }
                }
            }
        }
    }
    Vector3 Point;
    private void OnTriggerStay2D(Collider2D _collider)
    {
        if (_ZombieScr.TypeZombie != 17)
        {
            // Moves away from the overlapping collider's position at 300 units per second.
            Point = (_collider.gameObject.transform.position - Me.position).normalized * -100;
            Me.position = Vector2.MoveTowards(Me.position, Me.position + Point, Time.deltaTime * 300);
        }
    }
    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_ZombieScr.TypeZombie != 17)
        {
            // Starts the non-looping attack animation only if it is not already playing, so it
            // does not restart on each new contact.
            if (UniScrs.GetAnimName(gameObject) != _ZombieScr.AttackAnim)
            {
                if (GeneralScr.isMultiplayer || !GeneralScr.isPaused)                
                    UniScrs.SetAnim(gameObject, _ZombieScr.AttackAnim, false);
                
            }
        }
    }
}
