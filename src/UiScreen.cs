/*
 * Base class for screens held by UiManager. Activate and Deactivate do nothing unless overridden.
 */
using UnityEngine;

public class UiScreen : MonoBehaviour 
{
	public virtual void Activate() {}
	public virtual void Deactivate() {}
}
