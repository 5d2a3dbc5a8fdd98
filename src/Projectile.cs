/*
 * Base for fired objects: subclasses override init and the lock methods to aim and launch. This
 * class holds the life countdown, the fire sound and the collision handling. On contact, unless
 * paused or the other object is the owner, it passes itself to a FireTarget on the collider or
 * else to an AircraftControl above it. It then destroys itself, with a particle effect if one is
 * set. Subclasses must call updateLife each frame, since Update here is empty.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    public float life = 7;
    public int damage = 15;

    public FireTarget target;
    public Transform currentLockTarget;
    public GameObject owner;
    public GameObject destroyedParticle;
    public AudioClip fireAudio;
    public bool isPlayer = true;

    void Start () {
	
	}

    public virtual void init()
    {
        if(fireAudio != null)
        {
            AudioManager.manager.playSfx(fireAudio, transform.position);
        }
    }

    public virtual void lockTarget(FireTarget _target)
    {
        target = _target;
        // currentLockTarget is the FireTarget's lockTarget transform, which steering subclasses
        // turn toward.
        currentLockTarget = _target.lockTarget;
    }

    public virtual void lockToPoint(Vector3 pos)
    {
    }

    public virtual void destroyed()
    {
        if(destroyedParticle != null)
        {
            Instantiate(destroyedParticle, transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision col)
    {
        if (Main.instance.gameHandler.isPaused == true)
            return;

        //ignore owner
        if (owner && owner.GetInstanceID() == col.gameObject.GetInstanceID())
        {
            return;
        }
        // Only a FireTarget on the hit collider itself counts, while aircraft are found up the
        // parent chain; any unpaused, non-owner contact destroys the projectile, scenery included.
        FireTarget target = col.collider.GetComponent<FireTarget>();
        if(target == null)
        {
            AircraftControl aircraft = col.collider.GetComponentInParent<AircraftControl>();
            if(aircraft == null)
            {
            }
            else
            {
                aircraft.hit(this);
            }
        }
        else
        {
            target.hitByProjectile(this);
        }

        //destroyed
        destroyed();
    }

    public virtual void updateLife()
    {
        if (Main.instance.gameHandler.isPaused == true)
            return;

        // life counts down only while unpaused, and the projectile is destroyed on the first call
        // at zero or below.
        if (life <= 0)
        {
            destroyed();
        }
        else
        {
            life -= Time.deltaTime;
        }
    }

    public virtual void lockPlayer()
    {
    }
    void Update()
    {

    }
}
