/*
 * Projectile with a fixed velocity. init builds it from the forward direction, the owner's speed
 * if addSpeed is set, and random spread. FixedUpdate writes it back every step, so other forces do
 * not change the path. The lock methods turn the bullet at most 15 degrees toward the player or a
 * target, or aim it fully at a point, before init. With chase set, FixedUpdate re-aims at
 * currentLockTarget every step.
 */
using UnityEngine;

public class Bullet : Projectile {

    Vector3 vel;
    public float velocity = 1500;
    public bool addSpeed;
    public float  spread;
    public bool chase;

    void Start () {
	
	}
	
    public override void init()
    {
        if(addSpeed == true && owner != null)
        {
            Rigidbody ownerRigid = owner.GetComponent<Rigidbody>();
            if(ownerRigid != null)
            {
                // The owner's speed is added to the field itself, so each further init on the same
                // bullet raises velocity again.
                velocity += ownerRigid.velocity.magnitude;
            }
        }
        vel = transform.forward * velocity;

        if(spread > 0)
        {
            vel += Random.insideUnitSphere * spread;
        }
        rigidbody.velocity = vel;

        // Replaces the inherited life with 5 seconds for updateLife to count down.
        life = 5;
        base.init();
    }

    public override void lockPlayer()
    {
        Vector3 toPlayer = Aircraft.activeAircraft.centerOfMass.transform.position - transform.position;
        // Within 100 units no turn is made, so close shots keep their current heading.
        if(toPlayer.magnitude > 100)
        {
            Quaternion lookPlayer = Quaternion.LookRotation(toPlayer);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookPlayer, 15.0f);
        }
        init();
        base.lockPlayer();
    }

    public override void lockTarget(FireTarget _target)
    {
        Vector3 toTarget = _target.transform.position - transform.position;
        if (toTarget.magnitude > 100)
        {
            Quaternion lookTarget = Quaternion.LookRotation(toTarget);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookTarget, 15.0f);
        }
        init();
        base.lockTarget(_target);
    }

    public override void lockToPoint(Vector3 pos)
    {
        transform.LookAt(pos);
        init();
        base.lockToPoint(pos);
    }
	
    void FixedUpdate()
    {
        if(Main.instance.gameHandler.isPaused == true)
        {
            // Velocity is zeroed while paused but vel is kept, so the bullet resumes at the same
            // speed.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else
        {
            if (chase == true && currentLockTarget != null)
            {
                transform.LookAt(currentLockTarget.position);
                vel = transform.forward * velocity;
            }
            GetComponent<Rigidbody>().velocity = vel;
        }
    }

    void Update()
    {
        updateLife();
    }
}
