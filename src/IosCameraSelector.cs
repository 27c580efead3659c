/*
 * Picks one of several preset cameras to match the screen's aspect ratio. Awake records width over
 * height once in a static, deactivates every camera, then calls Set, either at once or after delay
 * seconds through Invoke. Set activates the single camera whose ratio matches.
 */
using UnityEngine;

public class IosCameraSelector : MonoBehaviour 
{	
	static IosCameraSelector sInstance;
	
	public static float sAspectRatio = 0.6666667f;
	
	public Camera cam_default;
	public Camera cam_2X3;
	public Camera cam_3X4;
	public Camera cam_40X71;
	public Camera cam_9X16;
	public Camera cam_5X8;
	public Camera cam_75X128;
	public Camera cam_3X5;	
	
	public Camera activeCamera;
	
	public float delay = 0;
	// Use this for initialization
	void Awake () 
	{
		if( sInstance == null )
		{
			sInstance = this;
			// Only the first instance measures the screen; later instances reuse the stored
			// sAspectRatio.
			sAspectRatio = (float)Screen.width/(float)Screen.height;
		}
		
		// All cameras start inactive so that only the one chosen in Set ends up active.
		cam_default.gameObject.SetActive(false);
		cam_2X3.gameObject.SetActive(false);
		cam_3X4.gameObject.SetActive(false);
		cam_40X71.gameObject.SetActive(false);
		cam_9X16.gameObject.SetActive(false);
		cam_5X8.gameObject.SetActive(false);
		cam_75X128.gameObject.SetActive(false);
		cam_3X5.gameObject.SetActive(false);
		
		if( delay > 0 )
		{
			Invoke("Set", delay);
		}
		else
		{
			Set ();
		}
	}
	
	public void Set()
	{
		// Ratios are width over height compared with Mathf.Approximately, e.g. 320/480 = 0.6666667
		// selects cam_2X3 and 640/1136 = 0.5633803 selects cam_40X71.
		if( Mathf.Approximately(sAspectRatio, 0.6666667f) )
		{ // iPhone-----320 x 480 2/3
			activeCamera = cam_2X3;
			cam_2X3.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.75f) )
		{// iPad-----768 x 1024  3/4
			activeCamera = cam_3X4;
			cam_3X4.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.5633803f) )
		{// iPhone-----320 x 568 4/7.1
			activeCamera = cam_40X71;
			cam_40X71.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.5625f) || Mathf.Approximately(sAspectRatio, 0.5620609f) )
		{// 9/16
			activeCamera = cam_9X16;			
			cam_9X16.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.625f) )
		{// 5/8
			activeCamera = cam_5X8;			
			cam_5X8.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.5859375f) )
		{// 75/128
			activeCamera = cam_75X128;			
			cam_75X128.gameObject.SetActive(true);
		}
		else if( Mathf.Approximately(sAspectRatio, 0.6f) )
		{// iPhone-----320 x 534 3/5
			activeCamera = cam_3X5;			
			cam_3X5.gameObject.SetActive(true);
		}
		
		else
		{
			// A ratio not listed, such as a landscape 1024/768 = 1.333, falls back to cam_default.
			activeCamera = cam_default;
			cam_default.gameObject.SetActive(true);
		}
	}
}
