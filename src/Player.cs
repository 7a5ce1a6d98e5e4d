/*
 * Controls one fighter: Init sets it up from a PlayerConfig, collisions with other live fighters
 * cost health, and it dies on health below zero, a bottle hit, or standing more than 5.5 units
 * from the origin. Dying hands the body to physics through RigidbodyDisabler, removes its
 * rigidbody and damage collider, clears its name, plays a random death sound and calls
 * OnPlayerDied. Once YouAreTheWinner is called, LateUpdate pulls the main camera toward this
 * fighter every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    public TextMesh textMesh;
    private Vector3 target;

    public float health;
    public float speed = 5f;
    public RigidbodyDisabler rigidBodyDisabler;
    public bool isDead;
    private float maxPlayerPosition =  5.5f;

    public Collider damageCollider;

    public delegate void PlayerDiedDelegate(Player player); 
    public PlayerDiedDelegate OnPlayerDied;
    public PlayerConfig config;
    public ParticleSystem bloodParticle;
    public PlayerMaterialChanger _materialChanger;
    public AudioSource _punchAudioSource;
    public Transform _winnerCamPivot;
    public Transform _winnerCamHinge;

    private SilentMovie silentMovieHandler;
    private AudioSource deathSoundAudioSource;
    public List<AudioClip> deathSoundList;
    private bool winner = false;
    private float lastHitTime = 0;

    private void Awake() {
        deathSoundAudioSource = GetComponent<AudioSource>();
        silentMovieHandler = FindObjectOfType<SilentMovie>();
    }

    public void Init(PlayerConfig config, string channel, PlayerDiedDelegate playerDiedDelegate) {
        this.config = config;
        // The delegate is added, not assigned, so each Init call adds another listener.
        this.OnPlayerDied += playerDiedDelegate;
        this.textMesh.text = config.Name;
        this.health = config.health;

        _materialChanger.Init(config, channel);
    }

    public void MoveTo(Vector3 v) {
        target = v;
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
            // A soft bump (squared impulse under 50) gets an extra push of 600 from the contact
            // point with radius 1, so fighters bounce apart.
            if (collision.impulse.sqrMagnitude < 50) {
                collision.rigidbody.AddExplosionForce(600, collision.contacts[0].point, 1);
            }
            // The 0.1 s cooldown covers all fighters together, and it restarts even when the other
            // fighter is already dead.
            if (Time.time - lastHitTime > 0.1f) {
                if (!collision.gameObject.GetComponent<Player>().isDead) {
                    // Each hit removes 0.7 to 1 health; with health 3 and hits of 1, three hits
                    // leave 0, which is not below zero, so the fourth hit kills.
                    DecreaseHealth(Random.Range(0.7f, 1f));
                    _punchAudioSource.pitch = Random.Range(0.9f, 1.1f);
                    _punchAudioSource.Play();
                    bloodParticle.Play();
                    silentMovieHandler.ShowRandomExclamation();
                }
                lastHitTime = Time.time;
            }
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Bottle")) {
            Die();
            // The bottle is blasted away from the winner camera pivot.
            collision.rigidbody.AddExplosionForce(20000, _winnerCamPivot.position, 1);
        }
    }

    private void DecreaseHealth(float hit) {
        health = health - hit;
        if (health < 0) {
            Die();
        }
    }

    private void Die() {
        // Several causes can fire in one frame, so the guard makes death happen once.
        if (isDead) {
            return;
        }
        rigidBodyDisabler.DropDead();
        this.isDead = true;
        Destroy(GetComponent<Rigidbody>());
        Destroy(this.damageCollider);
        textMesh.text = string.Empty;


        deathSoundAudioSource.Play();
        if (OnPlayerDied != null) OnPlayerDied(this);

        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // come up.
        int index = Random.Range(0, deathSoundList.Count);
        AudioClip deathClip = deathSoundList[index];
        deathSoundAudioSource.clip = deathClip;
        deathSoundAudioSource.Play();
    }

    public void YouAreTheWinner() {
        winner = true;
    }

    private void LateUpdate() {
        if (winner) {
            // refVel starts at zero on every call, so SmoothDamp gets no carried-over velocity
            // between frames.
            Vector3 refVel = Vector3.zero;
            Camera.main.transform.position = Vector3.SmoothDamp(Camera.main.transform.position, _winnerCamHinge.position, ref refVel, 0.6f);

            var lookAtRot = Quaternion.LookRotation(this.gameObject.transform.position - Camera.main.transform.position);
            Camera.main.transform.localRotation = Quaternion.Lerp(Camera.main.transform.localRotation, lookAtRot, Time.deltaTime * 3);
        }

        // The distance check runs only every tenth frame and only for live fighters.
        if (!isDead && Time.frameCount % 10 == 0) {
            float distFromCenter = Vector3.Distance(transform.position, Vector3.zero);
            if (distFromCenter > maxPlayerPosition) {
                this.Die();
            }
        }

    }
}
