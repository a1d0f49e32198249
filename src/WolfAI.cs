/*
 * Drives a companion creature that follows the player and attacks enemies or animals, using a
 * NavMeshAgent steered by a small state machine. Each frame, Update moves the agent toward the
 * current target and switches state by distance and by a forward raycast. A coroutine started on
 * setup runs Detect every detectDelay seconds to rescan for animals and enemies and to pull the
 * creature back when the player is far. ChangeState sets the animation code and agent speed for
 * the chosen state. For the dragon variant, it also toggles the fire attack and camera. Update and
 * Detect share the hit and enemy fields, so the latest raycast or scan decides what Update does
 * next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class WolfAI : MonoBehaviour
{
    /// <summary>
    /// Update branches on this value each frame, and ChangeState sets the animation and speed that
    /// go with each state.
    /// </summary>
    public enum State
    {
        Idle,
        Follow,
        FollowEnemy,
        Attack,
        Dead
    }

    public NavMeshAgent agent;
    public Animator anim;
    public bool dragon;
    [Header("State")]
    public State currentState;
    public float runSpeed = 4.0f;

    [Header("Enemy Logic")]
    public Transform[] followTargets;
    public float startFollowDist = 4f;
    public float stopFollowDist = 1f;
    public float viewRadius = 8f;
    /// <summary>
    /// At or beyond this distance from the player, Detect forces Follow and clears the enemy before
    /// any scanning.
    /// </summary>
    public float wistleRadius = 10f;
    public float attackRadius = 1f;
    /// <summary>
    /// Seconds between Detect passes; the first pass also waits this long.
    /// </summary>
    public float detectDelay = 0.3f;
    public Enemy enemy;
    public Animal animal;
    public Transform target;
    public LayerMask detectMask;
    public LayerMask detectAnimalMask;
    public LayerMask enemyLoS;
    public LayerMask animalLoS;
    private Transform player;
    public GameplayCharacterManager characterManager;

    private bool isDead;
    public AudioSource Howlaudio;
    public AudioSource whistle;

    /// <summary>
    /// Written by Update and Detect alike; the Attack branch reads whatever ray was cast last to
    /// decide whether an animal fight continues.
    /// </summary>
    private RaycastHit hit;
    public Transform eyes;
    /// <summary>
    /// Static, so every instance writes the same flag and the last writer in a frame wins.
    /// </summary>
    public static bool attacking = false;

    void Start()
    {
        if(this.gameObject.name == "TigerDrago") {
            print(this.gameObject.name);
        }
        player = characterManager.SelectCharacter().transform;
        target = player;
        ChangeState(State.Idle);
        StartCoroutine(DetectEnemies());
    }
    /// <summary>
    /// Repeats Start's setup, re-reading the player from the character manager and resetting to
    /// Idle.
    /// </summary>
    public void tag()
    {
        player = characterManager.SelectCharacter().transform;
        target = player;
        ChangeState(State.Idle);
        StartCoroutine(DetectEnemies());
    }
    public void tagDragen()
    {
        player = characterManager.SelectCharacter().transform;
        target = player;
        ChangeState(State.Idle);
        StartCoroutine(DetectEnemies());
    }

    void Update()
    {
        // Only acts from level 2 on, or once either GUI tag flag is set.
        if (LevelManager.lvlno >= 2 || GuiManager.tagfrnd || GuiManager.tagDragn)
        {
            if (!isDead)
            {

                // A straight-ahead ray that hits an Animal forces Attack each frame, before the
                // state branch below runs.
                Physics.Raycast(eyes.position, eyes.forward, out hit, Mathf.Infinity, animalLoS);
                if (hit.collider && hit.collider.tag == "Animal")
                {
                    ChangeState(State.Attack);
                }

                // Measured to the target chosen on the previous frame, before this frame's branch
                // may reassign it.
                float dist = Vector3.Distance(transform.position, target.position);
                agent.SetDestination(target.position);
                if (currentState == State.Idle) //target player
                {
                    target = player;
                    // Starting at 4 and stopping at 1 gives hysteresis: at a distance of 2.5, an
                    // idle creature stays idle and a following one keeps following.
                    if (dist >= startFollowDist)
                    {
                        ChangeState(State.Follow);
                    }
                    attacking = false;
                }
                else if (currentState == State.Follow) // follow player
                {
                    target = player;
                    if (dist <= stopFollowDist)
                    {
                        ChangeState(State.Idle);
                    }
                    attacking = false;
                }
                else if (currentState == State.FollowEnemy) // follow enemy
                {
                    if (enemy.isAlive)
                    {
                        target = enemy.transform;
                        if (dist <= attackRadius)
                        {
                            ChangeState(State.Attack);
                        }
                        attacking = true;
                    }
                    else
                    {
                        ChangeState(State.Follow);
                    }
                }
                else if (currentState == State.Attack) //attacking
                {
                    if (enemy != null && enemy.isAlive)
                    {
                        target = enemy.transform;
                        // Turns to face the enemy directly because Attack sets the agent speed to
                        // 0.
                        transform.rotation = Quaternion.LookRotation((target.position - transform.position).normalized);
                        if (dist > attackRadius)
                        {
                            ChangeState(State.FollowEnemy);
                        }
                    }
                    else if (!hit.collider || hit.collider.tag != "Animal")
                    {
                        // With no live enemy, Attack holds while the last ray still hits an
                        // Animal, and otherwise falls back to Follow.
                        ChangeState(State.Follow);
                    }
                    attacking = true;
                }
                else if (currentState == State.Dead)
                {
                    // Setting isDead ends the DetectEnemies loop at its next check.
                    isDead = true;
                    attacking = false;
                }
            }
        }
    }

    /// <summary>
    /// Update can call this every frame while an animal is in sight, so the random picks and the
    /// dragon camera and fire calls repeat on each call.
    /// </summary>
    void ChangeState(State state)
    {
        currentState = state;
        if (currentState == State.Idle)
        {
            // The integer range excludes 12, giving 0 to 11: 9 of 12 values play code 1, and 3 of
            // 12 play code 5 with a howl.
            int x = Random.Range(0, 12);
            if (x >= 3)
            {
                anim.SetInteger("AnimState", 1);
            }
            else
            {
                anim.SetInteger("AnimState", 5);
                Howlaudio.Play();
            }
            // A speed of 0 halts the agent even though Update still sets its destination.
            agent.speed = 0f;
            if (dragon)
            {
                FindObjectOfType<CamFollow>().SetCameragply();
                FindObjectOfType<FireAttack>().DisableFireAttack();
                print("Out Of attack");
            }
        }
        else if (currentState == State.Follow)
        {
            anim.SetInteger("AnimState", 2);
            agent.speed = runSpeed;
            if (dragon)
            {
                FindObjectOfType<CamFollow>().SetCameragply();
                FindObjectOfType<FireAttack>().DisableFireAttack();
                print("Out Of attack");
            }
        }
        else if (currentState == State.FollowEnemy)
        {
            anim.SetInteger("AnimState", 2);
            agent.speed = runSpeed;
        }
        else if (currentState == State.Attack)
        {
            if (dragon)
            {
                FindObjectOfType<FireAttack>().EnableFireAttack();
                FindObjectOfType<CamFollow>().SetCameraDragon();
                print("Into Fire Breath");
            }
            // Values 0 to 9: 7 of 10 pick code 3 and 3 of 10 pick code 6.
            int x = Random.Range(0, 10);
            if (x >= 3)
            {
                anim.SetInteger("AnimState", 3);
            }
            else
            {
                anim.SetInteger("AnimState", 6);
            }
            agent.speed = 0;
            attacking = true;
        }
        else if (currentState == State.Dead)
        {
            if (dragon)
            {
                FindObjectOfType<FireAttack>().DisableFireAttack();
                FindObjectOfType<CamFollow>().SetCameragply();
            }
            anim.SetInteger("AnimState", 4);
            agent.speed = 0;
        }
    }
    /// <summary>
    /// Loops until isDead, calling Detect after each wait.
    /// </summary>
    IEnumerator DetectEnemies()
    {
        while (!isDead)
        {
            yield return new WaitForSeconds(detectDelay);
            Detect();
        }
    }
    void Detect()
    {
        float dist = Vector3.Distance(transform.position, player.position);

        // With the default radius of 10, a player 12 away sends the creature back to Follow
        // (whistling from level 4) and skips the scan.
        if (dist >= wistleRadius)
        {
            ChangeState(State.Follow);
            if (LevelManager.lvlno >= 4)
            {
                whistle.Play();
            }
            enemy = null;
            return;
        }
        // For each animal in range, the eyes are aimed at its eyes and a ray is cast through
        // animalLoS; Attack follows only when the first hit is tagged Animal, so a blocked view
        // does not trigger it.
        Collider[] animalCols = Physics.OverlapSphere(transform.position, viewRadius, detectAnimalMask);
        foreach (Collider c in animalCols)
        {
            // Every collider on detectAnimalMask is expected to carry an Animal component.
            eyes.LookAt(c.GetComponent<Animal>().eyes.position);
            Physics.Raycast(eyes.position, eyes.forward, out hit, Mathf.Infinity, animalLoS);
            if (hit.collider)
            {
                print("Animal Detected now");
                if (hit.collider.tag == "Animal")
                {
                    ChangeState(State.Attack);
                    print("Animal Detected attacking");
                }
            }
        }
        // Enemies are scanned after animals, and each visible one overwrites enemy, so the last
        // visible enemy in the array becomes the target.
        Collider[] cols = Physics.OverlapSphere(transform.position, viewRadius, detectMask);
        foreach (Collider c in cols)
        {
            eyes.LookAt(c.GetComponent<Enemy>().eyes.position);
            Physics.Raycast(eyes.position, eyes.forward, out hit, Mathf.Infinity, enemyLoS);
            if (hit.collider && hit.collider.tag == "Enemy")
            {
                // Takes the Enemy from whatever Enemy-tagged object the ray struck first, which
                // may differ from the collider being scanned.
                enemy = hit.transform.GetComponent<Enemy>();
                ChangeState(State.Attack);
            }
        }
    }
}
