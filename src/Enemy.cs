/*
 * Drives a NavMesh enemy of one of two kinds. Each frame it dies once health is zero or below.
 * While it stands still, it turns its body toward lookAt, and a soldier also turns its shoot
 * point, with the running animation following its movement. OnTriggerStay does the steering: a
 * normal enemy moves away from a player inside its trigger. A soldier closes in and, once stopped
 * near the player, fires a raycast at a fixed interval that costs the Player health. Attack,
 * Player and SwordProjectile lower health through ChangeHealth.
 */
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{

    public typeOfEnemy typeOfEnemy;
    NavMeshAgent enemyAgent;
    public float health = 100;
    public GameObject deathEffect;

    bool canShoot;
    public float timeBetweenShoots, rotateSpeedShoot = 2;
    float timePassed;

    public int damage;

    public GameObject shootPoint;

    public RaycastHit hit;
    public LayerMask playerLayerMask;

    [Header("Enemy's look")]
    public Transform lookAt;
    public float rotateSpeed = 1;

    [Header("Animations")]
    public Animator enemyAnimator;
    public string running = "Running", shooting = "Shooting";

    // Start is called before the first frame update
    void Start()
    {
        enemyAgent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {

        // Destroy is deferred to frame end, so the rest of this Update still runs once after
        // death.
        if (health <= 0)
        {
            Instantiate(deathEffect, transform.position, transform.rotation);
            Destroy(this.gameObject);
        }


        // Exact zero velocity means the agent has stopped. Only then does the enemy turn to aim.
        if (enemyAgent.velocity == Vector3.zero)
        {
            if (typeOfEnemy == typeOfEnemy.soldier)
            {
                Vector3 shootTargetDir = lookAt.position - shootPoint.transform.position;
                float shootStep = rotateSpeedShoot * Time.deltaTime;

                // The maximum turn per frame is rotateSpeedShoot * deltaTime radians. For example,
                // 2 at 60 fps gives about 0.033 rad per frame. A zero magnitude delta keeps the
                // direction's length unchanged.
                Vector3 newShootDir = Vector3.RotateTowards(shootPoint.transform.forward, shootTargetDir, shootStep, 0.0f);
                shootPoint.transform.rotation = Quaternion.LookRotation(newShootDir);
            }

            Vector3 targetDir = lookAt.position - transform.position;
            float step = rotateSpeed * Time.deltaTime;

            Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
            transform.rotation = Quaternion.LookRotation(newDir);

            enemyAnimator.SetBool(running, false);
        }
        else
            enemyAnimator.SetBool(running, true);
    }

    public void ChangeHealth(bool isAdding, float amount)
    {
        if (isAdding)
            health += amount;
        else
            health -= amount;
    }

    public void OnTriggerStay(Collider other)
    {
        if (typeOfEnemy == typeOfEnemy.normal)
        {
            if (other.GetComponent<PlayerController>() != null)
            {
                // The target is the player's position mirrored through the enemy. A player at
                // (0,0,0) and an enemy at (2,0,0) send the enemy to (4,0,0).
                enemyAgent.destination = transform.position + (transform.position - other.transform.position);
            }
        }
        else if(typeOfEnemy == typeOfEnemy.soldier)
        {
            // readonlyHealthBars above -1 means the player is still alive, since Player dies below
            // 0. The check expects a Player next to the PlayerController.
            if (other.GetComponent<PlayerController>() != null && (other.GetComponent<Player>().readonlyHealthBars > -1))
            {
                // Picks a point offset from the player by 0.5 to 2 units on each axis. A new point
                // is chosen on every physics step the player stays in the trigger.
                enemyAgent.destination = other.transform.position +
                    new Vector3(Random.Range(0.5f, 2f), Random.Range(0.5f, 2f), Random.Range(0.5f, 2f));

                // The shot timer advances only within stoppingDistance + 1 and while stopped.
                // Trigger callbacks run in the physics loop, so deltaTime here is the fixed step.
                if (Vector3.Distance(transform.position, other.transform.position) < enemyAgent.stoppingDistance + 1f && enemyAgent.velocity == Vector3.zero)
                {
                    timePassed += Time.deltaTime;

                    if (timePassed >= timeBetweenShoots)
                    {
                        enemyAnimator.SetBool(shooting, true);
                        // ResetShoot clears the shooting flag 0.01 s later.
                        Invoke("ResetShoot", 0.01f);

                        //Shoot
                        if (Physics.Raycast(shootPoint.transform.position, shootPoint.transform.forward, out hit, Mathf.Infinity, playerLayerMask))
                        {
                            // The ray has unlimited range on playerLayerMask. Damage applies only
                            // if the first collider hit carries the Player tag.
                            if(hit.collider.gameObject.CompareTag("Player"))
                            {
                                hit.collider.GetComponent<Player>().ChangeHealth(false, damage);
                            }
                        }

                        // The timer is reset only after a shot, so the interval restarts from
                        // zero.
                        timePassed = 0;
                    }
                }
            }
        }
    }

    public void ResetShoot()
    {
        enemyAnimator.SetBool(shooting, false);
    }
}

/// <summary>
/// Chosen per enemy. Update and OnTriggerStay branch on it: normal flees, soldier pursues and
/// shoots.
/// </summary>
public enum typeOfEnemy
{
    normal,
    soldier
}
