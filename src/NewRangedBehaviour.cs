/*
 * A ranged enemy that turns toward the player and walks until it is 1.5 units away. While the
 * player is inside its trigger, it shoots Arrow objects in a windup-then-cooldown cycle. It takes
 * damage on any frame GameManager.Shot is set, but only while it is inside a DeadTrigger or
 * KnockbackTrigger zone, which the enter and exit callbacks track. On death it may count a
 * sacrifice, waits for its Destroy-tagged state, drops its physics, sinks and removes itself.
 */
using UnityEngine;

public class NewRangedBehaviour : MonoBehaviour 
{
    public float Speed = 3f;
    public float RotationSpeed = 6f;
    
    [SerializeField]
    private float m_Health = 5f;
    float slowedSpeed;
    float initialSpeed;
    GameObject player;
    
    public GameObject ObjBlood;

    float timer;
    bool playAnimation;
    float cooldownTimer;
    bool onCooldown;

    void Start () {
        // With the default Speed of 3, the windup slows it to 1.
        slowedSpeed = Speed / 3;
        initialSpeed = Speed;
        m_Target = GameManager.Singleton.GetPlayerTransform();
        m_Animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Once the animator reaches the Destroy-tagged state, the collider and rigidbody are
        // removed. After m_DeadTime (3.5 s) it sinks at 0.35 units per second for m_DestroyTime (3
        // s), about 1.05 units, and is then destroyed.
        if (m_Dead) {
            if (!m_Destroying) {
                if (m_Animator.GetCurrentAnimatorStateInfo(0).tagHash == GameManager.Singleton.DestroyTagHash) {
                    m_Destroying = true;
                    Destroy(GetComponent<BoxCollider>());
                    Destroy(GetComponent<Rigidbody>());
                }
            } else {
                m_DeadTime -= Time.deltaTime;
                if (m_DeadTime < 0f) {
                    transform.Translate(new Vector3(0f, -0.35f*Time.deltaTime, 0f));
                    
                    m_DestroyTime -= Time.deltaTime;
                    if (m_DestroyTime < 0f) {
                        Destroy(this.gameObject);
                    }
                }
            }
        } else {
            // Beyond 1.5 units it turns and walks. Within that distance, or once the player is
            // dead, it only keeps turning to face the target.
            if (GameManager.Singleton.PlayerAlive && Vector3.Distance(m_Target.position, transform.position) > 1.5f) {
                var direction = (m_Target.position - transform.position).normalized;
                transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (direction, Vector3.up), RotationSpeed * Time.deltaTime);
                transform.position += transform.forward * Speed * Time.deltaTime;
                
                m_Animator.SetBool("Walk", true);
            } else {
                var direction = (m_Target.position - transform.position).normalized;
                transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (direction, Vector3.up), RotationSpeed * Time.deltaTime);
                m_Animator.SetBool("Walk", false);
            }

            // This check runs before the windup timer advances, so the arrow fires on the frame
            // after timer reaches attackSpeed. Clearing playAnimation lets the branch below
            // restore full speed in the same frame.
            if(timer >= attackSpeed && !onCooldown)
            {
                Attack();
                timer = 0;
                playAnimation = false;
                onCooldown = true;
            }

            // The 2-second cooldown blocks both a new shot and, through OnTriggerStay, a new
            // windup.
            if(onCooldown)
            {
                cooldownTimer += Time.deltaTime;
                if(cooldownTimer >= Cooldown)
                {
                    onCooldown = false;
                    cooldownTimer = 0;
                }
            }
            if(playAnimation)
            {
                timer += Time.deltaTime;
                Speed = slowedSpeed;
            }
            
            else
            {
                Speed = initialSpeed;
            }

            //Para que se mantenga en el suelo.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y , 0);

            //Efecto del disparo
            if (GameManager.Singleton.Shot) {
                // Outside both zones a shot does nothing. Inside DeadTrigger a hit costs 5, which
                // kills at the starting health of 5. KnockbackTrigger alone costs 2, so it takes
                // three shots, or one shot when Mars_Damage adds 3.
                if (m_CanDie || m_CanKnockback) {
                    Debug.Log("Damage");
                    if (m_CanDie)
                        m_Health -= 5;
                    else m_Health -= 2;

                    if (GameManager.Singleton.IsBuffActivated(SacrificeTotem.TotemType.Mars_Damage)) {
                        m_Health -= 3;
                    }

                    // Pushes the enemy straight away from the player.
                    GetComponent<Rigidbody>().AddForce(-(m_Target.position - transform.position).normalized * 200000);
                    Instantiate(ObjBlood, transform.position + new Vector3(0, 2, 0), transform.rotation);
                    
                    if (m_Health <= 0) {
                        OnDead();
                    }
                }
            }
        }
    }

    void Attack()
    {
        // The offset is in world axes and does not turn with the enemy; one unit forward is added
        // on top. The arrow copies this rotation, so ProjectileBehaviour sends it the way the
        // enemy faces.
        Instantiate(Arrow, transform.position
            + new Vector3(0.4f, 1f, -0.6f) + transform.forward, transform.rotation);
    }

    void OnTriggerStay(Collider collision)
    {
            // A windup starts only when none is running, no cooldown is active and the timer has
            // not passed attackSpeed.
            if (collision.CompareTag ("Player") && timer <= attackSpeed && !onCooldown && !playAnimation) 
            {
                playAnimation = true;
                m_Animator.SetTrigger("Attack");
            }
    }

    public float attackSpeed = 0.5f;
    public float Cooldown = 2f;
    private float m_DeadTime = 3.5f;
    private float m_DestroyTime = 3f;
    public GameObject Arrow;

    /// <summary>
    /// Zone flags that the trigger enter and exit callbacks below set and clear.
    /// </summary>
    private bool m_Sacrifical;
    private bool m_CanDie;
    private bool m_CanKnockback;

    private Transform m_Target;

    private bool m_Dead;
    private bool m_Destroying;
    private bool m_Inrange;

    void OnTriggerEnter(Collider collider) {
        if (collider.CompareTag("SacrificalArea")) {
            m_Sacrifical = true;
        }

        if (collider.CompareTag("DeadTrigger")) {
            m_CanDie = true;
        }

        if (collider.CompareTag("KnockbackTrigger")) {
            m_CanKnockback = true;
        }

        if (collider.CompareTag("Player")) {
            m_Inrange = true;
        }
    }

    void OnTriggerExit(Collider collider) {
        if (collider.CompareTag("SacrificalArea")) {
            m_Sacrifical = false;
        }

        if (collider.CompareTag("DeadTrigger")) {
            m_CanDie = false;
        }

        if (collider.CompareTag("KnockbackTrigger")) {
            m_CanKnockback = false;
        }

        if (collider.CompareTag("Player")) {
            m_Inrange = false;
        }
    }

    void OnDead() {
        m_Animator.SetTrigger("Dead");
        
        // Only deaths inside a SacrificalArea count toward the sacrifice total.
        if (m_Sacrifical) {
            GameManager.Singleton.AddSacrifice(1);
        }
        // Setting m_Dead stops movement, attacks and any further damage in Update.
        m_Dead = true;
    }

    [SerializeField]
    AudioClip m_FootStepAudio;
    [SerializeField]
    AudioClip[] m_HurtAudio;
    [SerializeField]
    AudioClip[] m_ChargeAudio;

    Animator m_Animator;
}
