/*
 * Base weapon that other weapons extend through the virtual fire, stopFire, enemyLockFire and
 * updateLock. init has to run first: it builds the ground raycast mask and shows or hides the
 * on-screen aim marker. updateLock has two modes. With maxLock at zero it places the marker where
 * the weapon points. Otherwise it scans FireTarget objects under the game handler, ranks those in
 * view, and locks the best maxLock of them into validTargets.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon : MonoBehaviour {
    public string weaponName;
    
    [TextArea]
    public string weaponDesc;

    public Projectile projectile;
    public float updateLockDelay = 0.5f;

    /// <summary>
    /// A maxLock of 0 means no target locking, only a manual aim marker. lockRange, in world units,
    /// is used by both modes.
    /// </summary>
    public int maxLock, lockRange = 500;
    public bool onlyTriggerByAction;

    public bool
        isPlayer = true,
        raycast,
        raycastGround;

    public Vector3 raycastPos;

    public List<FireTarget>
        validTargets = new List<FireTarget>();

    public GameObject owner;

    public CircleProgressbar indicator;

    private float lockTimer;

    private LayerMask bombLayerMask;

	// Use this for initialization
	void Start () {
        
	}

    public virtual void init() {
        // The mask combines the Landing layer with layer 0 (bit value 1).
        bombLayerMask = LayerMask.GetMask("Landing") | 1;
        
        // The marker starts visible only for raycasting weapons that are not limited to action
        // triggering.
        if(onlyTriggerByAction) {
            Main.instance.controls.manualTarget.gameObject.SetActive(false);
        } else {
            if(raycast) {
                Main.instance.controls.manualTarget.gameObject.SetActive(true);
            } else {
                Main.instance.controls.manualTarget.gameObject.SetActive(false);
            }
        }
    }

    public virtual void fire() {
    }

    public virtual void stopFire() {
    }

    public virtual void enemyLockFire() { }

    void OnDrawGizmos() {
    }

    public virtual void updateLock() {
        if(maxLock == 0) {
            Vector3 _v;
            if(raycast) {
                RaycastHit _h;
                // If the cast hits nothing, the marker is hidden and the method returns before
                // screen mapping. raycastGround and raycastPos are public results of the last
                // cast.
                if(Physics.Raycast(transform.position, transform.forward, out _h, float.MaxValue, bombLayerMask)) {
                    Main.instance.controls.manualTarget.gameObject.SetActive(true);
                    _v = raycastPos = _h.point;

                    raycastGround = true;
                }  else {
                    raycastGround = false;
                    Main.instance.controls.manualTarget.gameObject.SetActive(false);
                    return;
                }
            } else {
                // Without raycast, the marker goes to a point lockRange units straight ahead.
                _v = transform.position + transform.forward * lockRange;
            }

            // The point goes through the game camera to screen space, then through the UI camera
            // back to world space, so the marker lies on the UI plane with z zeroed.
            _v = Main.instance.cam.camera.WorldToScreenPoint(_v);
            _v = Main.instance.UICam.ScreenCamera.ScreenToWorldPoint(_v);
            _v.z = 0;

            Main.instance.controls.manualTarget.transform.position = _v;

        } else {
            if(lockTimer <= 0) {
                FireTarget[] _t = Main.instance.gameHandler.GetComponentsInChildren<FireTarget>();

                // validTargets is cleared on each scan, so a target that is not reselected drops
                // out, and a scene with no targets leaves the list empty.
                validTargets.Clear();

                if(_t.Length > 0) {
                    List<FireTarget> _inView = new List<FireTarget>();
                    foreach(FireTarget f in _t) {
                        if(f != null) {
                            Vector3 _pos = f.transform.position - Main.instance.cam.transform.position;
                            // A target must be within lockRange of the camera, in front of it, and
                            // inside the central box of the viewport (0.2 to 0.8 on both axes).
                            // Failing any of these tests ends its lock.
                            if(_pos.magnitude < lockRange) {

                                float _dot = Vector3.Dot(Main.instance.cam.transform.forward, _pos);
                                if(_dot > 0) {
                                    Vector3 _vp = Main.instance.cam.camera.WorldToViewportPoint(f.transform.position);
                                    if(Mathf.Abs(_vp.x - 0.5f) <= 0.3f) {
                                        if(Mathf.Abs(_vp.y - 0.5f) <= 0.3f) {
                                            // dot divided by distance is the cosine of the angle
                                            // off the view axis, so near, centred targets weigh
                                            // more. With lockRange 500, a target 100 units
                                            // straight ahead gets 400, and one at 400 units gets
                                            // 100.
                                            f.weight = (lockRange - _pos.magnitude) * _dot / _pos.magnitude;
                                            _inView.Add(f);
                                        } else {
                                            f.endLock();
                                        }
                                    } else {
                                        f.endLock();
                                    }
                                } else {
                                    f.endLock();
                                }
                            } else {
                                f.endLock();
                            }
                        }
                    }
                    if(_inView.Count > 0) {
                        // After a descending sort, the first maxLock targets are locked and the
                        // rest released; with maxLock 2 and four targets in view, the two heaviest
                        // are locked.
                        _inView.Sort(sortWeights);

                        for(int i = 0; i < _inView.Count; i++) {
                            FireTarget f = _inView[i];
                            if(i < maxLock) {
                                validTargets.Add(f);
                                f.initLock();
                            } else {
                                f.endLock();
                            }
                        }
                    }
                }
            } else {
                lockTimer -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Comparer that puts larger weights first; equal weights compare as 0.
    /// </summary>
    int sortWeights(FireTarget a, FireTarget b) {
        if(a.weight > b.weight) {
            return -1;
        } else if(a.weight < b.weight) {
            return 1;
        }
        return 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
