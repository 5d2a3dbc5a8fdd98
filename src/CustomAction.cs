/*
 * Base hook for scene actions: the three trigger overloads do nothing here, and subclasses such as
 * BombTriggerObject override them.
 */
using UnityEngine;

public class CustomAction : MonoBehaviour {

	void Start () {
	
	}

    public virtual void trigger()
    {

    }

    public virtual void trigger(float arg)
    {

    }

    public virtual void trigger(string arg)
    {

    }
	
    void Update()
    {
        
    }
}
