/*
 * An enemy that walks toward the player until it overlaps a Player-tagged trigger, fires arrows on
 * a timed cycle, and reacts to the game manager's Shot flag while standing in death or knockback
 * zones. Trigger callbacks set flags that Update reads each frame. OnTriggerStay starts the attack
 * animation, Update counts timer up to attackSpeed, spawns an arrow, then blocks new attacks for
 * Cooldown seconds. After OnDead, Update only waits for the animator state tagged with the destroy
 * hash, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RangedEnemyBehaviour : MonoBehaviour 
{
    private GameObject player;

    public float Speed = 3.0f;
    public float RotationSpeed = 6.0f;
    public float attackSpeed = 0.5f;

    float timer;
    bool playAnimation;

    public float Cooldown = 2f;
    float cooldownTimer;
    bool onCooldown;

    bool m_Sacrifical;
    bool m_CanDie;
    bool m_CanKnockback;
    Transform m_Target;
    bool m_Dead;
    Animator m_Animator;

    public GameObject Arrow;
    bool m_Inrange;

    public GameObject ObjBlood;

    void Start()
    {
        // Cached once, so the player transform must not be replaced later, since Update reads it
        // every frame.
        m_Target = GameManager.Singleton.GetPlayerTransform();
        m_Animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Returning here stops movement, attacks and shot handling after death.
        if (m_Dead)
        {
            if (m_Animator.GetCurrentAnimatorStateInfo(0).tagHash == GameManager.Singleton.DestroyTagHash)
            {
                Destroy(gameObject);
            }

            return;
        }

        if (GameManager.Singleton.PlayerAlive && !m_Inrange)
        {
            Vector3 heading = m_Target.position - transform.position;
            Vector3 direction = heading.normalized;

            // The Slerp fraction is RotationSpeed times frame time: at 6 and 60 fps it closes a
            // tenth of the remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up),
                RotationSpeed * Time.deltaTime);

            transform.position += transform.forward * Speed * Time.deltaTime;
            
            m_Animator.SetBool("Walk", true);
        }
        else
        {
            m_Animator.SetBool("Walk", false);
        }

        // With attackSpeed 0.5 and Cooldown 2, an arrow spawns half a second after the animation
        // starts, then no attack can start for two seconds.
        if (timer >= attackSpeed && onCooldown == false)
        {
            Attack();
            timer = 0;

            playAnimation = false;
            onCooldown = true;
        }

        if (onCooldown == true)
        {
            cooldownTimer += Time.deltaTime;
            if (cooldownTimer >= Cooldown)
            {
                onCooldown = false;
                cooldownTimer = 0;
            }
        }

        if (playAnimation == true)
        {
            timer += Time.deltaTime;
        }

        // Keeping only yaw stops the pushing force from tilting the enemy.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);


        if(GameManager.Singleton.Shot)
        {
            if (m_CanDie || m_CanKnockback)
            {
                GetComponent<Rigidbody>().AddForce(-(m_Target.position - transform.position).normalized * 200000, ForceMode.Force);
                Instantiate(ObjBlood, transform.position + new Vector3(0, 2, 0), transform.rotation);
                
                // Knockback is used up, so a later Shot does nothing until the enemy re-enters a
                // KnockbackTrigger; it kills only with the Mars_Damage buff.
                bool wasKnockback = m_CanKnockback;
                m_CanKnockback = false;

                if (m_CanDie || (wasKnockback && GameManager.Singleton.IsBuffActivated(SacrificeTotem.TotemType.Mars_Damage)))
                {
                    OnDead();
                }
            }
        }
    }

    void Attack()
    {
        // The offset is in world axes and does not turn with the enemy; only the forward term
        // does.
        Instantiate(Arrow, transform.position + new Vector3(0.4f, 1f, -0.6f) + transform.forward, transform.rotation);
    }

    void OnTriggerStay(Collider collision)
    {

        // Requiring playAnimation false stops the trigger from restarting the animation every
        // physics step.
        if (collision.CompareTag("Player") && timer <= attackSpeed && onCooldown == false && playAnimation == false)
        {          
            playAnimation = true;
            m_Animator.SetTrigger("Attack");
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("SacrificalArea"))
        {
            m_Sacrifical = true;
        }

        if (collider.CompareTag("DeadTrigger"))
        {
            m_CanDie = true;
        }

        if (collider.CompareTag("KnockbackTrigger"))
        {
            m_CanKnockback = true;
        }

        if (collider.CompareTag("Player"))
        {
            m_Inrange = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("SacrificalArea"))
        {
            m_Sacrifical = false;
        }
        if (collider.CompareTag("DeadTrigger"))
        {
            m_CanDie = false;
        }
        if (collider.CompareTag("KnockbackTrigger"))
        {
            m_CanKnockback = false;
        }
        if (collider.CompareTag("Player"))
        {
            m_Inrange = false;
        }
    }

    void OnDead()
    {
        m_Animator.SetTrigger("Dead");

        // A death counts as a sacrifice only inside a SacrificalArea.
        if (m_Sacrifical)
        {
            GameManager.Singleton.AddSacrifice(1);
        }

        m_Dead = true;
    }
}
