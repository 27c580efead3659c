/*
 * Props mounted on the player that turn on controller abilities in Start: wings, a higher starting
 * run speed, raptor boots and a helmet. The helmet also listens for the controller's bump and
 * continue events. Bumping an insect-tagged object knocks it off a tenth of a second later. A
 * continue puts it back on the locator it was parented to.
 */
using UnityEngine;

public class ErPropWings : MonoBehaviour {
    // Use this for initialization
    void Start() {
		if (ErController.sInstance != null) {
			ErController.sInstance.isWinged = true;
        }
	}
}

public class ErPropJetBoots : MonoBehaviour {
    public float speed = 65;

    // Use this for initialization
    void Start() {
		if (ErController.sInstance != null) {
			ErController.sInstance.startRunSpeed = speed;
        }
	}
}

public class ErPropHelmet : MonoBehaviour {
    private Transform locator = null;

    /// <summary>
    /// Subscribes while enabled and unsubscribes when disabled, so an inactive helmet ignores bumps
    /// and continues.
    /// </summary>
    private void OnEnable() {
		ErController.onBumpE += this.OnBump;
		ErController.onContinueE += this.OnContinue;
	}

	private void OnDisable() {
		ErController.onBumpE -= this.OnBump;
		ErController.onContinueE -= this.OnContinue;
	}

	// Use this for initialization
	private void Start() {
		if (ErController.sInstance != null) {
			ErController.sInstance.isHelmut = true;
		}
		// Saves the mount point so OnContinue can reattach the helmet after it has been
		// unparented.
		locator = transform.parent;
	}

	private void OnBump(GameObject go) {
		if (renderer.enabled && (go != null) && (go.tag == "insect")) {
			// The delay is called by method name, so renaming DisableHelmet breaks the call
			// without any compile error.
			Invoke("DisableHelmet", 0.1f);
		}
	}

	private void DisableHelmet() {
		ErController.sInstance.isHelmut = false;

		// detach from player
		renderer.enabled = false;
		locator = transform.parent;
		// Unparenting leaves the helmet where it was while the player moves on.
		transform.parent = null;

		// disable all child renderers so player sees it is being pushed off
		foreach (Transform t in renderer.transform) {
			t.renderer.enabled = false;
		}
	}

	private void OnContinue() {
		ErController.sInstance.isHelmut = true;

		// reattach to player
		transform.parent = locator;
		// The helmet snaps to the locator's pose, because unparenting moved it out of place.
		transform.position = locator.position;
		transform.rotation = locator.rotation;
		renderer.enabled = true;

		// enable all child renderers
		foreach (Transform t in renderer.transform) {
			t.renderer.enabled = true;
		}
	}
}

public class ErPropRaptorBoots : MonoBehaviour {
	void Start() {
		if (ErController.sInstance != null) {
			ErController.sInstance.isRaptorBoots = true;
		}
	}
}
