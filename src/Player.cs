/*
 * Holds the player's health and links movement to combat. Each frame it detects crouching by
 * comparing the collider height with PlayerController.crouchHeight. Crouching disables sword
 * attacks and lets body collisions damage enemies. The player is vulnerable only while moving
 * horizontally. When health bars fall below zero, it triggers the death menu once and disables
 * movement, look, attack and sway.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField]
    int healthBars = 3;

    PlayerController controller;

    bool isChangingPosition;
    bool isVulnerable;
    public string crouch = "crouch";

    int initialHealthBars;
    public int readonlyHealthBars;

    bool isCrouching;

    public string enemyTag = "Enemy";

    [Header("Sword")]
    public Animator swordAnimator;
    public Attack attack;
    public float damageColliding;

    public GameObject hitEffect;
    public GameObject deathEffect;

    bool hasDead;

    // Start is called before the first frame update
    void Start()
    {
        initialHealthBars = healthBars;
        controller = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Copied every frame so that Enemy can read it and stop shooting a dead player.
        readonlyHealthBars = healthBars;

        // Exact float equality works because PlayerController assigns crouchHeight to the collider
        // directly.
        isCrouching = GetComponent<CapsuleCollider>().height == controller.crouchHeight;

        if (isCrouching)
        {
            swordAnimator.SetBool(crouch, true);
            attack.canAttack = false;
        }
        else
        {
            swordAnimator.SetBool(crouch, false);
            attack.canAttack = true;
        }

        if (controller.readOnlyVelocity.x == 0 && controller.readOnlyVelocity.z == 0)
            isChangingPosition = false;
        else
            isChangingPosition = true;
        if (isChangingPosition)
            isVulnerable = true;
        else
            isVulnerable = false;


        // With 3 bars and hits of 1, the fourth hit brings health to -1 and triggers death.
        // hasDead keeps this block from running again.
        if (healthBars < 0 && !hasDead)
        {
            MainMenu.sharedInstance.Death();

            hasDead = true;
            controller.enabled = false;
            playerDead();
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponentInChildren<PlayerLook>().enabled = false;
            GetComponentInChildren<Attack>().enabled = false;
            GetComponentInChildren<WeaponSway>().enabled = false;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Only while crouching does touching an enemy cost it damageColliding.
        if (isCrouching && other.gameObject.CompareTag(enemyTag))
        {
            other.gameObject.GetComponent<Enemy>().ChangeHealth(false, damageColliding);
            attack.PlayHitEnemy();
        }
    }


    /// <summary>
    /// Adding always applies. Damage applies only while isVulnerable, that is while moving, and
    /// then also plays the hit effect and sound.
    /// </summary>
    public void ChangeHealth(bool isAdding, int amount)
    {
        if (isAdding)
            healthBars += amount;
        else if (isVulnerable)
        {
            healthBars -= amount;
            playerHit();

        }
    }

    public void playerHit()
    {
        Instantiate(hitEffect, transform.position, transform.rotation);
        GetComponentInChildren<Attack>().PlayHitEnemy();
    }

    public void playerDead()
    {
        Instantiate(deathEffect, transform.position, transform.rotation);
        GetComponentInChildren<Attack>().PlayHitEnemy();
    }
}
