/*
 * Finds colliders on targetMask that lie within a radius, inside a forward cone, and with no
 * obstacleMask hit on the straight line to them. Start launches a passive scan that, every
 * detectDelay seconds while detectStart stays true, rebuilds enemies and the player controller's
 * enemies list together. DetectEnemies swaps in a single ability scan that, while detect is true,
 * damages every visible Health, Enemy and TreasureBox, and it triggers the spin or slay effect for
 * abilities 1 and 2. ApplyForce works on its own, pushing nearby objectMask rigidbodies and
 * playing the impact effect, sound and shake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;

public class FieldOfView : MonoBehaviour
{
    /// <summary>
    /// Filled only by the damaging scan, holding what its latest pass hit, and emptied when an
    /// ability scan is stopped.
    /// </summary>
    public List<Transform> visibleTargets = new List<Transform>();
    
    public float viewRadius;
    [Range(0,360)] 
    public float viewAngle;
    public LayerMask targetMask;
    public LayerMask obstacleMask;
    public LayerMask objectMask;
    
    public float detectDelay = .2f;
    
    public TPlayerMovement playerController;

    /// <summary>
    /// Holds the one running ability scan, so it can be stopped before another starts.
    /// </summary>
    private Coroutine detectCoroutine;
    /// <summary>
    /// Both flags are read only as loop conditions, so a scan ends at its next check once its flag
    /// is false, and a scan started while its flag is already false ends at once.
    /// </summary>
    public bool detect;
    public bool detectStart;

    public int abilityIndex;
    public float spinRadius;
    [Range(0,360)] 
    public float spinAngle;
    public float dashRadius;
    [Range(0,360)] 
    public float dashAngle;
    public float slayRadius;
    [Range(0,360)] 
    public float slayAngle;

    public GameObject impactEffect;
    public GameObject spinEffect;
    public GameObject slayEffect;

    public Transform impactPoint;

    public CameraShaker cameraShake;
    public AudioSource abilitiesAudioSource;

    public AudioClip spinClip;
    public AudioClip dashClip;
    public AudioClip slayClip;

    /// <summary>
    /// Rebuilt on each passive scan; playerController.enemies gets the same targets as GameObjects,
    /// in the same order.
    /// </summary>
    public List<Transform> enemies = new List<Transform>();

    private void Start()
    {
        playerController = GetComponent<TPlayerMovement>();
        // Runs only if detectStart is already true here, and nothing in this class starts it again
        // later.
        StartCoroutine(FindTargetsWithDelay(detectDelay));
    }

    public void PopulateAbilitiesField(float _spinRadius ,float _spinAngle, float _dashRadius, float _dashAngle, 
        float _slayRadius, float _slayAngle)
    {
        spinRadius = _spinRadius;
        spinAngle = _spinAngle;
        dashRadius = _dashRadius;
        dashAngle = _dashAngle;
        slayRadius = _slayRadius;
        slayAngle = _slayAngle;
    }

    public void DetectEnemies(int _abilityIndex ,float _radius, float _angle, float _damage, float _damageMult, 
        int _damageMode , float _damageInterval)
    {
        // Stopping first keeps a single ability scan alive, so repeated casts do not stack damage
        // ticks.
        StopDetectCoroutine();
        abilityIndex = _abilityIndex;
        detectCoroutine = StartCoroutine(FindTargetsWithDelay(detectDelay ,_radius, _angle, _damage, _damageMult , _damageMode , _damageInterval));

        if (_abilityIndex == 1)
        {
            Instantiate(spinEffect,
                new Vector3(impactPoint.position.x, impactPoint.position.y + 1f, impactPoint.position.z),
                impactPoint.rotation);
            abilitiesAudioSource.PlayOneShot(spinClip);
            
            playerController.ShakeCamera();
        }

        if (_abilityIndex == 2)
        {
            // Invoke finds the method by its string name, so renaming SlayEffect silently stops
            // the slay effect; it fires 0.2 seconds after the cast.
            Invoke("SlayEffect", .2f);
        }
    }
    
    private void SlayEffect()
    {
        Instantiate(slayEffect,
            impactPoint.position,
            impactPoint.rotation);
        
        playerController.ShakeCamera();
        abilitiesAudioSource.PlayOneShot(dashClip);
    }

    public void StopDetectCoroutine()
    {
        if (detectCoroutine != null)
        {
            StopCoroutine(detectCoroutine);
        }
        visibleTargets.Clear();
    }

    IEnumerator FindTargetsWithDelay(float delay)
    {
        while (detectStart)
        {
            yield return new WaitForSeconds (delay);
            FindVisibleTargets(viewRadius , viewAngle);
        }
    }

    /// <summary>
    /// damageMode 0 ticks every delay and passes true to ApplyDamage, while mode 1 ticks every
    /// damageInterval and passes false; an interval of 0.5 gives two passes per second. Each wait
    /// comes before its pass, so the first hit lands one wait after the cast.
    /// </summary>
    IEnumerator FindTargetsWithDelay(float delay ,float radius ,float angle , float damage , float damageMult , int damageMode , float damageInterval)
    {
        while (detect)
        {
            if (damageMode == 0)
            {
                yield return new WaitForSeconds (delay);
                FindVisibleTargets(radius,angle, damage, damageMult , damageMode);
            }
            else if (damageMode == 1)
            {
                yield return new WaitForSeconds (damageInterval);
                FindVisibleTargets(radius,angle, damage, damageMult , damageMode);
            }
        }
    }
    
    
    public void ApplyForce()
    {
        // Uses a fixed 5 unit radius, not viewRadius, with no cone or obstacle test.
        Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, 5f, objectMask);

        foreach (var target in targetsInViewRadius)
        {
            // Each collider found must carry a Rigidbody, since GetComponent returns null
            // otherwise and this call then throws.
            target.GetComponent<Rigidbody>().AddExplosionForce(500f, transform.position, 5f);
        }
        Instantiate(impactEffect,impactPoint.position,impactPoint.rotation);
        abilitiesAudioSource.PlayOneShot(slayClip);
        // EZCameraShake arguments: magnitude 15, roughness 0.5, no fade-in and a 0.3 second
        // fade-out.
        cameraShake.ShakeOnce(15f,.5f,0f,.3f);
    }
    
    void FindVisibleTargets(float radius ,float angle ,float damage , float damageMult , int damageMode)
    {
        visibleTargets.Clear();
        Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, radius, targetMask);

        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {
            Transform target = targetsInViewRadius[i].transform;

            Vector3 dirToTarget = (target.position - transform.position).normalized;
            // Vector3.Angle gives 0 to 180 degrees, so comparing it with half the cone admits
            // targets on either side: angle 90 accepts anything under 45 degrees off forward, and
            // angle 0 accepts none.
            if (Vector3.Angle(transform.forward ,dirToTarget) < angle/2)
            {
                float dstToTarget = Vector3.Distance(transform.position ,target.position);
                
                // The ray stops at the target's position, so only obstacles between this object
                // and the target's pivot block it.
                if (!Physics.Raycast(transform.position,dirToTarget,dstToTarget,obstacleMask))
                {
                    visibleTargets.Add(target);

                    if (damageMode == 0)
                    {
                        // Apply Damage
                        if (target.GetComponent<Health>())
                        {
                            // Damage is damage times damageMult, so 20 and 1.5 deal 30; an object
                            // with both Health and Enemy takes it twice.
                            target.GetComponent<Health>().ApplyDamage(damage * damageMult , true);
                        }

                        if (target.GetComponent<Enemy>())
                        {
                            target.GetComponent<Enemy>().ApplyDamage(damage * damageMult , true);
                            // Shakes once per Enemy hit, so several enemies in one pass shake
                            // several times.
                            playerController.ShakeCamera();
                        }
                        
                        if (target.GetComponent<TreasureBox>())
                        {
                            // Treasure boxes always take 100, whatever the ability's damage.
                            target.GetComponent<TreasureBox>().ApplyDamage(100);
                        }
                    }
                    else if (damageMode == 1)
                    {
                        // Apply Damage
                        if (target.GetComponent<Health>())
                        {
                            target.GetComponent<Health>().ApplyDamage(damage * damageMult , false);
                        }

                        if (target.GetComponent<Enemy>())
                        {
                            target.GetComponent<Enemy>().ApplyDamage(damage * damageMult , false);
                            playerController.ShakeCamera();
                        }
                        
                        if (target.GetComponent<TreasureBox>())
                        {
                            target.GetComponent<TreasureBox>().ApplyDamage(100);
                        }
                    }
                }
            }
        }
    }
    
    void FindVisibleTargets(float radius, float angle)
    {
        // Both lists are emptied first, so they hold only the latest pass and stay in step.
        enemies.Clear();
        playerController.enemies.Clear();

        Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, radius, targetMask);

        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {
            Transform target = targetsInViewRadius[i].transform;

            Vector3 dirToTarget = (target.position - transform.position).normalized;
            if (Vector3.Angle(transform.forward ,dirToTarget) < angle/2)
            {
                float dstToTarget = Vector3.Distance(transform.position ,target.position);
                
                if (!Physics.Raycast(transform.position,dirToTarget,dstToTarget,obstacleMask))
                {
                    if (target.tag == "Treasure")
                    {
                        // Chests are left out of the enemy lists.
                        continue;
                    }
                    
                    enemies.Add(target);
                    playerController.enemies.Add(target.gameObject);
                }
            }
        }
    }

    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            // Local angles are offset by this object's yaw: a yaw of 30 plus an angle of 60 gives
            // 90.
            angleInDegrees += transform.eulerAngles.y;
        }
        // Returns a flat unit vector measured clockwise from +Z, so 0 gives (0,0,1) and 90 gives
        // (1,0,0).
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad),0,Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}
