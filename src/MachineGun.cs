/*
 * Player machine gun with an ammo pool shown on the indicator. While firing, one bullet leaves
 * every fireRate seconds and each shot uses one ammo. Bullets aim at validTargets in turn, at
 * raycastPos when raycast and raycastGround are set, or straight ahead. Trying to fire with no
 * ammo starts an overheat for overHeatDuration seconds, with no fire and a filling indicator, and
 * ammo is full afterward. When not firing, one ammo returns every ammoChargeTimer seconds.
 */
using UnityEngine;

public class MachineGun : Weapon
{
    public float fireRate = 0.1f;

    float fireTimer;
    public int ammo;
    public int ammoMax = 90;

    public Gradient ammoReadyColor;
    public float ammoChargeTimer = 0.15f;
    float ammoCharge;

    public float overHeatDuration = 5;
    public Gradient overheatColor;
    float overheatTimer;

    bool firing;
    /// <summary>
    /// fireID picks the next entry of validTargets, round robin across shots.
    /// </summary>
    int fireID = 0;

    void Start()
    {

    }

    public override void init()
    {
        enabled = true;
        ammo = ammoMax;
        updateGreen();

        base.init();
    }

    void updateGreen()
    {
        indicator.color = ammoReadyColor;
        // e.g. 45 of 90 ammo shows half progress.
        indicator.progress = (float)ammo / (float)ammoMax;
    }

    public override void stopFire()
    {
        firing = false;
        base.stopFire();
    }

    public override void fire()
    {
        firing = true;
        base.fire();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2);
        Gizmos.DrawSphere(transform.position, 0.3f);
    }

    public override void enemyLockFire()
    {
        Projectile newProjectile = (Projectile)Instantiate(projectile, transform.position, transform.rotation);
        // Unlike player shots, no owner or map parent is set; the bullet goes to layer 10 with
        // isPlayer cleared before lockPlayer.
        newProjectile.gameObject.layer = 10;
        newProjectile.isPlayer = false;
        newProjectile.lockPlayer();

        base.enemyLockFire();
    }

    void FixedUpdate()
    {

    }

    void Update()
    {
        if (Main.instance.gameHandler.isPaused == true)
            return;

        if(isPlayer == true)
        {
            // only switch fire when in good condition
            if (overheatTimer <= 0)
            {
                updateLock();

                if (firing == true)
                {
                    if (fireTimer <= 0)
                    {
                        // The empty check runs only when a shot is due, so the overheat starts one
                        // fireRate after the last bullet if the trigger is still held.
                        if (ammo == 0)
                        {
                            // overheat!
                            indicator.color = overheatColor;
                            overheatTimer = overHeatDuration;
                        }
                        else
                        {
                            //fire bullet
                            Projectile newProjectile = (Projectile)Instantiate(projectile, transform.position, transform.rotation);
                            newProjectile.owner = owner;
                            newProjectile.transform.SetParent(Main.instance.map);

                            if (validTargets.Count == 0)
                            {
                                if (raycast == true)
                                {
                                    //lock to that position
                                    if (raycastGround == true)
                                    {
                                        newProjectile.lockToPoint(raycastPos);
                                    }
                                    else
                                    {
                                        //fire straight
                                        newProjectile.init();
                                    }
                                }
                                else
                                {
                                    //fire straight
                                    newProjectile.init();
                                }
                            }
                            else
                            {
                                //lock to given target
                                FireTarget target = validTargets[fireID % validTargets.Count];
                                // A destroyed entry still uses up its turn, and that bullet flies
                                // straight.
                                if (target == null)
                                {
                                    newProjectile.init();
                                }
                                else
                                {
                                    newProjectile.lockTarget(target);
                                }

                                // With 3 targets, shots go to index 0, 1, 2, 0; the modulo here
                                // and on the read keeps fireID valid if the list size changes
                                // between shots.
                                fireID = (fireID + 1) % validTargets.Count;
                            }

                            ammo--;
                            updateGreen();
                        }
                        // The timer resets even when the shot starts an overheat.
                        fireTimer = fireRate;
                    }
                }
                else
                {
                    //recharge
                    if (ammo < ammoMax)
                    {
                        // e.g. ammoChargeTimer 0.15 refills an empty 90-round pool in about 13.5
                        // seconds.
                        if (ammoCharge <= 0)
                        {
                            ammo++;
                            updateGreen();
                            ammoCharge = ammoChargeTimer;
                        }
                        else
                        {
                            ammoCharge -= Time.deltaTime;
                        }
                    }
                }
                // The timer keeps running down while idle, so the first shot after a pause leaves
                // at once.
                fireTimer -= Time.deltaTime;
            }
            else
            {
                // is overheat!
                overheatTimer -= Time.deltaTime;

                // Progress rises from 0 to 1 as the overheat runs out, e.g. 2 of 5 seconds left
                // shows 0.6.
                indicator.progress = 1.0f - overheatTimer / overHeatDuration;

                //cooled
                if (overheatTimer <= 0)
                {
                    // Cooling refills ammo fully and does not wait for the recharge.
                    ammo = ammoMax;
                    updateGreen();
                }
            }
        }

    }
}
