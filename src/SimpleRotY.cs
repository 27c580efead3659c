using UnityEngine;

public class SimpleRotY : MonoBehaviour 
{
	public float speed = 1;
	
	// Use this for initialization
	void Start () 
	{
	
	}
		
	// Update is called once per frame
	void Update () 
	{
		// speed is in degrees per second about the local Y axis; 90 gives a quarter turn each
		// second at any frame rate.
		transform.Rotate( Vector3.up * Time.deltaTime * speed );
	}
}
