/*
 * Serves as a base for guide markers, whose subclasses override init, triggered and
 * triggeredEnemy. A trigger entry from layer 11 calls triggered, and one from layer 12 passes the
 * object to triggeredEnemy; isPillar stretches the marker into a tall thin pillar.
 */
using UnityEngine;

public class GuideHandler : MonoBehaviour {

    [SerializeField]
    bool isPillar;

    static Vector3 pillarScale = new Vector3(5, 1000 , 5);

    void Start() {
        init();
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 11) {
            triggered();

        }else if (other.gameObject.layer == 12 ) {
            triggeredEnemy( other.gameObject );
        }
    }

    public virtual void init() {
            if (isPillar) {
                transform.localScale = pillarScale;
            }
    }

    public virtual void triggered() {

    }

    public virtual void triggeredEnemy( GameObject obj ) {

    }

    void Update () {
	
	}
}
