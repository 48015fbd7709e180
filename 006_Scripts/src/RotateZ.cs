/*
 * Spins the object about the world Z axis through its own position, at rotspeed degrees per
 * second.
 */
using UnityEngine;

public class RotateZ : MonoBehaviour {

    public float rotspeed = 1f;

	void Start () 
    {
	
	}
	
	void Update ()
	{
	    transform.RotateAround(transform.position, Vector3.forward, Time.deltaTime*rotspeed );
	}
}
