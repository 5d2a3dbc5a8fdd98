/*
 * Area weapon that damages living targets inside a vertical cylinder around itself, 300 units in
 * both directions by default. Holding fire keeps a deploy timer full, and after release it stays
 * live for deployDuration seconds. While the timer is positive, each target in range loses
 * weaponDamagePerSec per second. The action button shows only while a living target is in range,
 * and a kill runs the attached CustomAction. The target list comes from the active mission and is
 * rebuilt when it is empty or has a destroyed entry.
 */
using UnityEngine;

public class DistanceBasedWeapon : Weapon {

    public FireTarget[] targets;
    public float horiDistance = 300;
    public float vertDistance = 300;
    public float deployDuration = 1.0f;
    public float weaponDamagePerSec = 1;
    [TextArea]
    public string actionText;

    public ParticleSystem effect;

    float weaponDeployedTimer;
    bool isFire;

    CustomAction customAction;

	void Start () {

        targets = Main.instance.gameHandler.activeMission.GetComponentsInChildren<FireTarget>();
        customAction = GetComponent<CustomAction>();
    }

    public override void init()
    {
        // Binds the shared action button to this weapon by ID and puts actionText on it.
        Main.instance.controls.actionButton.ID = "fire weapon 1";
        Main.instance.controls.actionButtonText.text = actionText;

        enabled = true;
        base.init();
    }

    public override void stopFire()
    {
        isFire = false;
        base.stopFire();
    }

    public override void fire()
    {
        isFire = true;
        base.fire();
    }


    void Update () {

        // rescan is set if the list is empty or any target was destroyed; the targets are then
        // gathered again at the end of the frame.
        bool rescan = false;
        bool valid = false;
        if(targets.Length == 0)
        {
            rescan = true;
        }
        else
        {
            for(int i=0; i<targets.Length; ++i)
            {
                FireTarget target = targets[i];
                if(target == null)
                {
                    rescan = true;
                }
                else
                {
                    if(target.health > 0)
                    {
                        Vector3 offset = target.transform.position - transform.position;

                        // The vertical gap is checked first, then the horizontal distance with y
                        // cleared, which makes the range a cylinder and not a sphere.
                        if(Mathf.Abs(offset.y) <= vertDistance)
                        {
                            offset.y = 0;

                            if(offset.magnitude <= horiDistance)
                            {
                                valid = true;

                                if(weaponDeployedTimer > 0)
                                {
                                    // e.g. weaponDamagePerSec 1 at 60 frames per second removes
                                    // about 0.0167 health per frame, so a target with health 10
                                    // lasts about 10 seconds.
                                    target.health -= Time.deltaTime * weaponDamagePerSec;
                                    if(target.health <= 0)
                                    {
                                        // customAction is looked up once in Start and runs before
                                        // the target's destroyed call.
                                        if(customAction != null)
                                        {
                                            customAction.trigger();
                                        }
                                        target.destroyed();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        if(isFire == true)
        {
            weaponDeployedTimer = deployDuration;
        }
        else
        {
            weaponDeployedTimer -= Time.deltaTime;
        }

        if(weaponDeployedTimer >= 0)
        {
            // Emission stays on until the timer goes below zero, e.g. deployDuration 1 keeps the
            // effect about one second after release.
            effect.enableEmission = true;
        }
        else
        {
            effect.enableEmission = false;
        }

        if (valid == false)
        {
            // Leaving range clears isFire, so the timer runs down even if stopFire is never
            // called.
            isFire = false;
        }

        Main.instance.controls.actionButton.gameObject.SetActive(valid);

        if (rescan == true)
        {
            // The rescan comes after this frame's damage pass, so a missing target costs only one
            // frame.
            targets = Main.instance.gameHandler.activeMission.GetComponentsInChildren<FireTarget>();
        }
    }
}
