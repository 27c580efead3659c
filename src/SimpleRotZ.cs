using UnityEngine;

public class SimpleRotZ : MonoBehaviour 
{
	public float speed = 1;
	
	// Use this for initialization
	void Start () 
	{
	
	}
		
	// Update is called once per frame
	void Update () 
	{
		// speed is in degrees per second about the local Z axis; 90 gives a quarter turn each
		// second at any frame rate.
		transform.Rotate( Vector3.forward * Time.deltaTime * speed );
	}
}
