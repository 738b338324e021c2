/*
 * Handles the player's sword. A left click or the alternate key does a short raycast melee hit
 * that damages Enemy-tagged objects or pushes InteractiveRigidbody-tagged ones, and a right click
 * throws a SwordProjectile. While a thrown sword is out, swordReturned blocks melee and
 * hasAttacked blocks a second throw, until the projectile calls SwordProjectileCollide to restore
 * both and show the held sword again. Player sets canAttack each frame from its crouch state.
 * Player and SwordProjectile also call the random-clip sound methods.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    public bool canAttack;
    public string enemyTag = "Enemy", interactiveRigidbody = "InteractiveRigidbody", destroyable = "Destroyable";
    [SerializeField]
    float damage = 100, interactiveImpulse = 50;
    public KeyCode altAttackButton;
    public string attack = "attack";
    public LayerMask Solid;
    [SerializeField]
    float distance;
    public RaycastHit hit;
    bool swordReturned = true;

    public AudioSource swingAS;
    public AudioClip[] swing;

    public AudioSource HitAS;
    public AudioClip[] enemyHit;
    public AudioClip[] destroyableThing;

    public Animator swordAnimator;
    public string returnSword = "ReturnSword";


    public GameObject sword;
    public GameObject swordProjectile;
    bool hasAttacked;

    public bool isCrouching;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // isCrouching mirrors canAttack so that SwordProjectile can read it: a crouching player
        // recalls a thrown sword.
        isCrouching = !canAttack;

        // Requiring timeScale 1 blocks every attack while PauseMenu has time frozen at 0.
        if (canAttack && swordReturned && Time.timeScale == 1)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(altAttackButton))
            {
                swordAnimator.SetBool(attack, true);

                // Only hits on the Solid layers within distance count. A miss, or a hit on an
                // object with neither tag, just plays a swing sound.
                if (Physics.Raycast(transform.position, transform.forward, out hit, distance, Solid))
                {

                    if (hit.transform.gameObject.CompareTag(enemyTag))
                    {
                        PlayHitEnemy();

                        // Expects every Enemy-tagged object to carry an Enemy component. The
                        // damage is subtracted from its health.
                        hit.transform.gameObject.GetComponent<Enemy>().ChangeHealth(false, damage);

                    }
                    else if (hit.transform.gameObject.CompareTag(interactiveRigidbody))
                    {
                        PlaySwing();

                        hit.transform.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * interactiveImpulse, ForceMode.Impulse);
                    }
                    else
                        PlaySwing();
                }
                else
                    PlaySwing();
            }
            else
                swordAnimator.SetBool(attack, false);

        }


        if (Input.GetMouseButtonDown(1) && canAttack && Time.timeScale == 1)
        {
            swordReturned = false;

            // Hides the held sword's first child while the sword is in flight.
            // SwordProjectileCollide shows it again.
            sword.transform.GetChild(0).gameObject.SetActive(false);
            if(!hasAttacked)
            {
                GameObject swordProjectileClone;
                // The projectile spawns at this transform facing where it looks. Setting
                // playerCamera on the clone lets the projectile call back into this component.
                swordProjectileClone = Instantiate(swordProjectile, transform.position, Quaternion.LookRotation(transform.forward));
                hasAttacked = true;
                swordProjectileClone.GetComponent<SwordProjectile>().playerCamera = gameObject;
            }
            
        }
    }


    public void PlayHitEnemy()
    {
        // Random.Range with int arguments excludes the upper bound, so it picks an index from 0 to
        // Length-1. An empty array would throw here.
        HitAS.clip = enemyHit[Random.Range(0, enemyHit.Length)];
        HitAS.Play();
    }

    public void PlaySwing()
    {
        swingAS.clip = swing[Random.Range(0, swing.Length)];

        swingAS.Play();
    }

    public void PlayHitDestroyable()
    {
        HitAS.clip = destroyableThing[Random.Range(0, destroyableThing.Length)];
        HitAS.Play();
    }

    public void SwordProjectileCollide()
    {

        swordAnimator.SetBool(returnSword, true);
        // ReturnSword is set true, and ReturnSwordReset, invoked by name, clears it 0.1 s later.
        Invoke("ReturnSwordReset", 0.1f);

        hasAttacked = false;
        swordReturned = true;
        sword.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void ReturnSwordReset()
    {
        swordAnimator.SetBool(returnSword, false);
    }
}
