/*
 * Builds a scrolling friend leaderboard. Start requests friend scores, and each User.onFBScores
 * event replaces the rows by cloning the template slot once per friend. The clones are ranked from
 * 1 in list order and stacked downward under scroll. mIsSet is set once a Parse user exists and
 * cleared when a gift is accepted.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

public class ui_fbleaderboard : MonoBehaviour
{
    public ui_fbleaderboard_slot slot;
    public Transform scroll;
    public GameObject giftInButton;
    public TextMesh giftInCount;
    public float gap = 3;

    private bool mIsSet;
    List<User.FBFriend> scores = new List<User.FBFriend>();

    List<ui_fbleaderboard_slot> mSlots;

    void Start()
    {
        mSlots = new List<ui_fbleaderboard_slot>();
        User.sInstance.FBScores();
    }

    void Update()
    {
        if (!mIsSet && ParseUser.CurrentUser != null)
        {
            mIsSet = true;
        }
    }

    void OnEnable()
    {
        User.onFBScores += OnFBScores;
        GiftManager.onGiftAccepted += OnGiftAccepted;
    }

    void OnDisable()
    {
        User.onFBScores -= OnFBScores;
        GiftManager.onGiftAccepted -= OnGiftAccepted;
    }
    void OnGiftAccepted(UserGift userGift)
    {
        mIsSet = false;
    }

    void OnFBScores(List<User.FBFriend> inScores)
    {
        UiTouchScroll bounds = scroll.GetComponent<UiTouchScroll>();
        float y = 0;

        scores = inScores;

        for (int i = 0; i < mSlots.Count; i++)
        {
            ui_fbleaderboard_slot rem = mSlots[i];
            // Destroy takes effect only at frame end, so each old row is detached first to leave
            // scroll's children at once.
            rem.transform.parent = null;
            GameObject.Destroy(rem.gameObject);
        }
        
        mSlots.Clear();

        int counter = 1;

        foreach (var s in scores)
        {
            GameObject go = Instantiate(slot.gameObject) as GameObject;
            ui_fbleaderboard_slot sl = go.GetComponent<ui_fbleaderboard_slot>();
            go.transform.parent = scroll;
            go.transform.position = new Vector3(go.transform.position.x, y + scroll.position.y, go.transform.position.z);
            sl.Set(s, counter);
            // Each row sits gap lower than the last, measured from scroll's world y; with gap 3
            // and three friends, rows land at 0, -3 and -6 and y ends at -9.
            y += -gap;
            counter++;

            mSlots.Add(sl);
        }

        // The scroll limit becomes the stacked height, 9 in that example.
        bounds.top = -y;
    }
}
