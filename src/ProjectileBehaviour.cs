/*
 * Flies straight along its forward axis at ProjectileSpeed units per second. It damages the player
 * once on contact and destroys itself on hitting the player or an OutOfBounds trigger.
 */
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour {

    public float ProjectileSpeed = 10.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.forward * ProjectileSpeed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player")) {
            GameManager.Singleton.TakeDamage();
            Destroy(gameObject);
        }

        if (collider.CompareTag("OutOfBounds")) {
            Destroy(gameObject);
        }
    }
}
