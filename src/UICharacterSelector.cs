/*
 * Lets the player swipe across the home screen to cycle through five characters. It shows the play
 * and locker buttons for an owned character, or the buy button otherwise, and re-checks ownership
 * whenever User's item count or character id events fire while enabled.
 */
using UnityEngine;

public class UICharacterSelector : MonoBehaviour {
	public GameObject playButton;
	public GameObject lockerButton;
	public GameObject buyBonesButton;
	public GameObject comingSoonButton;
	
	public AudioClip sfx;
	
	private Vector3 mMousePos;
	private bool mIsMouseDown;
	private bool mIsSwiped;
	
	private GuiHome uiHome;
	
	void OnDisable() {
		User.onItemCount -= OnInventoryChanged;
		User.onCharacterId -= OnCharacterId;
	}
	
	void OnEnable() {
		User.onItemCount += OnInventoryChanged;
		User.onCharacterId += OnCharacterId;
	}
	
	// Use this for initialization
	void Start() {
		uiHome = (GuiHome)FindObjectOfType(typeof(GuiHome));
		
		if (User.sInstance != null) {
			OnCharacterId(User.sInstance.GetCharacterId());
		}
	}
	
	// Update is called once per frame
	void Update() {
		// Only one change happens per press, since mIsSwiped stays true until the next mouse down.
		// When GuiHome.sIsInput is false, the swipe is used up without changing the character.
		if (false == uiHome.bIsLaunchingGame && mIsMouseDown && !mIsSwiped) {
			Vector3 delta = Input.mousePosition - mMousePos;
			if (Mathf.Abs(delta.x) > 10)
			{
				if(true == GuiHome.sIsInput) {
					if (null != sfx) {
						So.und.playSound(sfx);
					}

					int ID = User.sInstance.GetCharacterId();
					
					// Past the 10 pixel check, delta.x < 10 means a leftward drag, which steps
					// forward with 4 wrapping to 0; a rightward drag steps back with 0 wrapping to
					// 4.
					if (delta.x < 10) {
						ID++;
						if (ID >= 5) {
							ID = 0;
						}
					} else {
						ID--;
						if (ID < 0) {
							ID = 4;
						}
					}
					
					User.sInstance.SetCharacterId(ID);
					
				}

				mMousePos = Input.mousePosition;
				mIsSwiped = true;
			}
		}
	}
	
	void OnMouseDown() {
		mMousePos = Input.mousePosition;
		mIsMouseDown = true;
		mIsSwiped = false;
	}
	
	void OnMouseUp() {
		mIsMouseDown = false;
		mIsSwiped = false;
	}
	
	// Inventory
	void OnCharacterId(int inId) {
		// Ownership is an item count above zero for "Character" plus the id now stored in User.
		if (User.sInstance.GetItemCount("Character" + User.sInstance.GetCharacterId()) > 0) {
			playButton.SetActive(true);
			lockerButton.SetActive(true);
			buyBonesButton.SetActive(false);
			comingSoonButton.SetActive(false);
		} else {
			playButton.SetActive(false);
			lockerButton.SetActive(false);
			buyBonesButton.SetActive(true);
			comingSoonButton.SetActive(false);
		}
	}
	
	void OnInventoryChanged(string inName, int inAmount) {
		OnCharacterId(User.sInstance.GetCharacterId());
	}
}
