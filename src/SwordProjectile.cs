/*
 * A thrown sword that flies straight ahead and hands control back to the thrower's Attack
 * component. It ends on a second right click, when Attack reports crouching, or on hitting
 * anything that is neither the player nor an enemy. Enemies it touches lose damage, and it keeps
 * flying through them.
 */
using UnityEngine;

public class SwordProjectile : MonoBehaviour
{
    public GameObject playerCamera;
    public float speed = 10;
    public float damage = 100;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);


        // Attack must set playerCamera right after Instantiate, before this first Update runs.
        if(Input.GetMouseButtonDown(1) || playerCamera.GetComponent<Attack>().isCrouching)
        {
            GetComponent<AudioSource>().Stop();
            playerCamera.GetComponent<Attack>().SwordProjectileCollide();
            Destroy(gameObject);
        }

    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<Enemy>() != null)
        {
            other.gameObject.GetComponent<Enemy>().ChangeHealth(false, damage);
            playerCamera.GetComponent<Attack>().PlayHitEnemy();
        }

        if(!other.gameObject.CompareTag("Player") && other.gameObject.GetComponent<Enemy>() == null)
        {
            GetComponent<AudioSource>().Stop();
            playerCamera.GetComponent<Attack>().SwordProjectileCollide();
            Destroy(gameObject);
        }


    }
}
