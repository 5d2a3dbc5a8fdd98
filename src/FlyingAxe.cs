/*
 * Homing projectile: init launches it at 250 units per second along its forward direction with a
 * slight downward part. Once locked, FixedUpdate turns it toward currentLockTarget at 180 degrees
 * per second and resets its speed to 250 along the new heading. Losing the target ends homing and
 * keeps the last velocity. Update spins the display model and counts down life.
 */
using UnityEngine;

public class FlyingAxe : Projectile {

    bool locked;
    public Transform display;

    Vector3 up = Vector3.up * 15;

	void Start () {
	
	}

    public override void init()
    {
        rigidbody.velocity = transform.forward * 250 + Vector3.down * 0.3f;
        base.init();
    }
	
    void OnDrawGizmos()
    {
        // Draws only in the editor; lockPlayer does not set target, so player locks draw no line.
        if(locked == true && target != null)
        {
            Gizmos.DrawLine(transform.position, target.transform.position);
        }
    }

    public override void lockPlayer()
    {
        // Does not call init, so this axe's speed comes from the homing step alone.
        currentLockTarget = Aircraft.activeAircraft.centerOfMass.transform;
        locked = true;
        base.lockPlayer();
    }

    public override void lockTarget(FireTarget _target)
    {
        locked = true;
        init();
        // The base call sets currentLockTarget to the FireTarget's lockTarget transform, which the
        // homing step then follows.
        base.lockTarget(_target);
    }

    public override void lockToPoint(Vector3 pos)
    {
        transform.LookAt(pos);
        init();
        base.lockToPoint(pos);
    }
	
    void Update()
    {
        display.Rotate(Vector3.forward * 1200 * Time.deltaTime);

        updateLife();
    }

    void FixedUpdate()
    {
        if(locked == true)
        {
            if(currentLockTarget == null)
            {
                locked = false;
            }
            else
            {
                Vector3 lockForward = currentLockTarget.position - transform.position;

                Quaternion lookAt = Quaternion.LookRotation(lockForward);

                transform.rotation = Quaternion.RotateTowards(transform.rotation, lookAt, 180 * Time.deltaTime);

                rigidbody.velocity = transform.forward * 250;
            }
        }
    }
}
