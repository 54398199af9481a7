/*
 * Holds the central game state, reached through the static Singleton. It reads the fire button and
 * sets a one-frame Shot flag that enemies poll. It starts numbered waves on a timer through each
 * Spawner-tagged object and counts sacrifices, which switch the totems on and off. It also keeps
 * buff flags, player health and score. Enemies call AddSacrifice, IsBuffActivated and
 * GetPlayerTransform and read Shot, PlayerAlive and DestroyTagHash, while projectiles call
 * TakeDamage.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class GameManager : MonoBehaviour {
    public static GameManager Singleton;

    //sacrifices
    bool m_SacrificeReady;
    /// <summary>
    /// This is a float so the 1.15 growth compounds: 15, then 17.25, then about 19.84.
    /// </summary>
    float m_NeededSacrifices = 15;
    int m_CurrSacrifices;
    float m_SacrificesIncrease = 1.15f;
    int m_SacrificeLevel = 1;

    //player health
    public int Health = 100;
    public int MaxHealth = 100;
    public bool PlayerAlive = true;
    
    //player scoring
    public int Score;

    //shooting
    bool m_ButtonDown;
    public bool Shot;
    [SerializeField]
    Animator m_ShootAnim;
    float m_ShootCooldownAccu;
    float m_ShootCooldown = 1f;
    
    float m_WaveTimer;
    public float m_WaveCooldown = 30f;
    bool m_NextWaveReady = true;
    int m_CurrentWave;
    bool m_OnHold;

    /// <summary>
    /// One flag for each totem type, indexed by casting SacrificeTotem.TotemType to int.
    /// </summary>
    bool[] m_Buffs = new bool[5];

	// Use this for initialization
	void Start () {
        // A second instance only logs here and still replaces Singleton below.
        if (Singleton != null) {
            Debug.Log("[!] Err. Multiple GameManagers Initialised");
        }

        Debug.Log("GameManager Initialised");
        // Singleton and the player reference are set only here, so scripts that call
        // GetPlayerTransform in their own Start, such as NewRangedBehaviour, need this Start to
        // have run first.
        Singleton = this;

        m_ObjPlayer = GameObject.FindGameObjectWithTag("Player");
        m_AudioSource = GetComponent<AudioSource>();
        
        for (int i = 0; i < m_Buffs.Length; ++i) {
            m_Buffs[i] = false;
        }
        
        m_ShootCooldownAccu = m_ShootCooldown;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetButtonDown("Fire1")) {
            m_ButtonDown = true;
        }
        if (Input.GetButtonUp("Fire1")) {
            m_ButtonDown = false;
        }

        // Shot is true only on the frame of the shot, when enemies read it to take damage; it is
        // cleared on the next frame whatever the cooldown.
        if (Shot) {
            Shot = false;
            m_ShootAnim.ResetTrigger("Shoot");
        }
        // The cooldown counts down only until it drops below zero. After that, holding Fire1 fires
        // as soon as the shoot animation is back in Idle, so a held button gives repeated shots at
        // least m_ShootCooldown apart.
        if (m_ShootCooldownAccu < 0f) {
            if (PlayerAlive && m_ButtonDown) {
                if (m_ShootAnim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
                    Shot = true;
                    m_ShootAnim.SetTrigger("Shoot");
                    ShotgunSound.Singleton.Play();
                    m_ShootCooldownAccu = m_ShootCooldown;
                }
            }
        } else {
            m_ShootCooldownAccu -= Time.deltaTime;
        }

        // Each new wave number goes to every Spawner-tagged object. The timer below then runs for
        // m_WaveCooldown seconds before the next wave is allowed.
        if (m_NextWaveReady && !m_OnHold) {
            m_CurrentWave++;
            GameObject[] objSpawners = GameObject.FindGameObjectsWithTag("Spawner");
            foreach (var objSpawner in objSpawners) {
                objSpawner.GetComponent<Spawner>().Activate(m_CurrentWave);
            }
            m_NextWaveReady = false;
        }
        if (!m_NextWaveReady) {
            m_WaveTimer += Time.deltaTime;
            if (m_WaveTimer >= m_WaveCooldown) {
                m_NextWaveReady = true;
                m_WaveTimer = 0f;
            }
        }

        // Whenever the wave number is a multiple of three, the next wave waits until no
        // Enemy-tagged object remains, even if the timer has run out. For example, wave 4 waits
        // for wave 3 to be cleared.
        if (m_CurrentWave % 3 == 0) {
            m_OnHold = true;
        }
        var objEnemy = GameObject.FindGameObjectWithTag("Enemy");
        if (m_OnHold && objEnemy == null) {
            m_OnHold = false;
        }
	}

    public float GetHealthPercent() {
        return (float)Health/MaxHealth;
    }

    public void AddSacrifice(int amount) {
        // Twin_Score doubles the amount before it counts for both score and sacrifices, so one
        // kill gives 200 points.
        if (m_Buffs[(int)SacrificeTotem.TotemType.Twin_Score]) {
            amount *= 2;
        }
        Score += (amount * 100);

        Debug.Log("Add Sacrifice");
        // While a sacrifice is waiting to be used, kills still add score but do not count toward
        // the next sacrifice.
        if (m_SacrificeReady) return;
        
        m_CurrSacrifices += amount;
        // The test is strictly greater, so with 15 needed the totems switch on at the 16th
        // sacrifice.
        if (m_CurrSacrifices > m_NeededSacrifices) {
            Debug.Log("Sacrifice Ready!");
            m_SacrificeReady = true;
            foreach (var totem in m_Totems) {
                totem.Enable();
            }
        }
    }

    public bool IsSacrificeReady() {
        return m_SacrificeReady;
    }

    /// <summary>
    /// Returns false when nothing is ready. Otherwise it resets the count, raises the requirement
    /// by 15 percent and switches the totems off again.
    /// </summary>
    public bool UseSacrifice() {
        if (m_SacrificeReady) {
            m_SacrificeReady = false;
            m_CurrSacrifices = 0;
            m_NeededSacrifices *= m_SacrificesIncrease;
            ++m_SacrificeLevel;
            foreach (var totem in m_Totems) {
                totem.Disable();
            }

            
            return true;
        } else {
            return false;
        }
    }

    public int GetSacrifices() {
        return m_CurrSacrifices;
    }

    public float GetSacrificePercent() {
        // An int divided by a float gives a fraction, so 6 out of 15 gives 0.4.
        return m_CurrSacrifices/m_NeededSacrifices;
    }

    public void ActivateBuff(SacrificeTotem.TotemType type, bool activate) {
        m_Buffs[(int)type] = activate;
        // Heals 30, capped at 100, on every call while Neptune_Heal is set, whatever type was
        // passed in.
        if (m_Buffs[(int)SacrificeTotem.TotemType.Neptune_Heal]) {
            Health = Mathf.Clamp(Health + 30, 0, 100);
        }
    }

    public void TakeDamage() {
        // Pluto_Damage cuts each hit from 18 to 7, so from 100 health the player dies on the 6th
        // hit, or on the 15th with the buff.
        if (!m_Buffs[(int)SacrificeTotem.TotemType.Pluto_Damage]) {
            Health -= 18;
        } else {
            Health -= 7;
        }

        if (Health <= 0) {
            PlayerAlive = false;
            m_ObjPlayer.GetComponent<Fpc>().Death();
            ui.GameOver();
        }
    }

    public bool IsBuffActivated(SacrificeTotem.TotemType type) {
        // Types beyond the five buff slots count as inactive instead of throwing.
        if ((int)type >= m_Buffs.Length) return false;
        return m_Buffs[(int)type];
    }

    public GameObject GetPlayer() {
        return m_ObjPlayer;
    }

    public Transform GetPlayerTransform() {
        return m_ObjPlayer.transform;
    }

    //ui
    public UI ui;
    [SerializeField]
    SacrificeTotem[] m_Totems;

    //audio
    AudioSource m_AudioSource;

    //player
    GameObject m_ObjPlayer;

    /// <summary>
    /// Enemies compare their animator state's tagHash with this to tell when the death animation
    /// has reached its Destroy-tagged state.
    /// </summary>
    public int DestroyTagHash = Animator.StringToHash("Destroy");
}
