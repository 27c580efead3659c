/*
 * Keeps a pool of pre-built instances for each part prefab and fills two track holders, found by
 * the names Chunk_A and Chunk_B, with chunk layouts taken from those pools. Awake builds the
 * pools, either at once or one part type per frame. Restart must run before NextChunk, because it
 * looks up the holders and draws the first bag's chunk count. Each NextChunk call returns the
 * holder's current parts to the pools and then picks the next layout. The layout comes from the
 * underground run, the tutorial sequence, the current bag or a fixed name order, and the choice is
 * reported through onNextChunk. RemovePart and DestroyChunk are the only paths that put a used
 * part back into its free list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("EndlessRunner/ErChunkManager")]
public class ErChunkManager : MonoBehaviour {
    /// <summary>
    /// Snapshot of the CreateChunk arguments for the AddParts coroutine; being a struct it is
    /// copied into each coroutine, so reusing mAddPartInfo for the next chunk does not change one
    /// already running.
    /// </summary>
    private struct AddPartInfo {
        public int id;
        public GameObject attachTo;
        public bool isMirror;
        public float time;
    }
    private AddPartInfo mAddPartInfo = new AddPartInfo();

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened manager.
    /// </summary>
    public static ErChunkManager sInstance;

    /// <summary>
    /// Resolved to indexes into chunks in Awake and played in a loop when useBag is false.
    /// </summary>
    public string[] chunkNamesInOrder;
    /// <summary>
    /// Resolved in Awake only when useBag is true and the saw_tutorial1 preference key is absent,
    /// and played once before bag play starts.
    /// </summary>
    public string[] tutorialChunkNamesInOrder;

    public ErBagInfo[] bags;
    public ErChunkData[] chunks;
    public ErChunkData[] airChunks;
    public ErChunkData[] undergroundChunks;
    public ErChunkPartInfo[] parts;


    /// <summary>
    /// These three arrays are indexed by part type, the index into parts; each instance is in
    /// mAllParts and in exactly one of the free or used lists.
    /// </summary>
    private List<GameObject>[] mFreeParts;
    private List<GameObject>[] mUsedParts;
    private List<GameObject>[] mAllParts;


    private ErChunkData mCurrentChunk;
    public bool useBag = true;
    private Vector3 mTmpPos;
    /// <summary>
    /// Stays null when useBag is true and the tutorial was already seen; a name with no matching
    /// chunk leaves its entry at 0.
    /// </summary>
    private int[] mIdsInOrder;
    private int mChunkIdx;
    /// <summary>
    /// Number of NextChunk calls spent underground: with 10, calls 1 to 9 build random middle
    /// chunks and call 10 builds the exit chunk and leaves underground mode.
    /// </summary>
    public int undergroundChunkCount = 10;
    private int mUndergroundChunkCount;
    private int mChunkCount;
    private int mCurrentBag;
    private int mMaxChunks;
    private bool mIsUnderGround;
    /// <summary>
    /// Raised once at the end of every NextChunk with the chosen layout, which can be null when a
    /// bag returns nothing.
    /// </summary>
    static public event ErChunkManager.NextChunkHandler onNextChunk;
    public delegate void NextChunkHandler(ErChunkData data);
    SkyboxSaturation mSkySat;
    /// <summary>
    /// Tutorial state: 0 means the tutorial order is still playing, 1 means it has just finished
    /// but is not yet saved, and 2 means it is saved in PlayerPrefs.
    /// </summary>
    int mSawTut;

    int mTotalBags;

    private ErChunkHolder holderA;
    private ErChunkHolder holderB;

    /// <summary>
    /// Returns null until Restart has assigned both holders; the far holder is the one with the
    /// larger z.
    /// </summary>
    public ErChunkHolder GetFarChunkHolder()
    {
        if (holderA && holderB)
            return holderA.transform.position.z > holderB.transform.position.z ? holderA : holderB;
        return null;
    }
    public ErChunkHolder GetNearChunkHolder()
    {
        if (holderA && holderB)
            return holderA.transform.position.z < holderB.transform.position.z ? holderA : holderB;
        return null;
    }

    public int GetCurrentBag() { return mCurrentBag; }
    public int GetTotalBags() { return mTotalBags; }
    
    void Awake()
    {
        // Keeps the manager and its pooled children across scene loads.
        GameObject.DontDestroyOnLoad(this);
        ErChunkManager.sInstance = this;
        Debug.Log("awake");
        mAllParts = new List<GameObject>[parts.Length];
        mFreeParts = new List<GameObject>[parts.Length];
        mUsedParts = new List<GameObject>[parts.Length];

        int i;
        int x;

        // A chunk's id equals its index, which CreateChunk and AddParts rely on to index chunks.
        for (i = 0; i < chunks.Length; i ++)
            chunks[i].id = i;

        // Linear search by name; if a name appears twice in chunks, its first match wins.
        if (!useBag)
        {
            mIdsInOrder = new int[chunkNamesInOrder.Length];
            for (i = 0; i < mIdsInOrder.Length; i ++)
            {
                for (x = 0; x < chunks.Length; x ++)
                {
                    if (chunks[x].name == chunkNamesInOrder[i])
                    {
                        mIdsInOrder[i] = x;
                        break;
                    }
                }
            }
        }
        else if (!PlayerPrefs.HasKey("saw_tutorial1"))
        {
            mIdsInOrder = new int[tutorialChunkNamesInOrder.Length];
            for (i = 0; i < mIdsInOrder.Length; i ++)
            {
                for (x = 0; x < chunks.Length; x ++)
                {
                    if (chunks[x].name == tutorialChunkNamesInOrder[i])
                    {
                        mIdsInOrder[i] = x;
                        break;
                    }
                }
            }
        }

        // Outside the StartUp scene the pools are built synchronously; inside it PreInstanceParts
        // spreads the work over several frames.
        if (Application.loadedLevelName != "StartUp")
        {
            for (i = 0; i < mFreeParts.Length; i ++)
            {
                List<GameObject> free = new List<GameObject>();
                List<GameObject> all = new List<GameObject>();
                for (x = 0; x < parts[i].maxUsed; x ++)
                {
                    GameObject go = Instantiate(parts[i].prefab) as GameObject;
                    go.transform.parent = transform;
                    // OnInit is sent while the instance is still active, so receivers can run
                    // before it is hidden.
                    go.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
                    go.SetActive(false);
                    free.Add(go);
                    all.Add(go);
                }
                this.mAllParts[i] = all;
                this.mFreeParts[i] = free;
                this.mUsedParts[i] = new List<GameObject>();
            }
        }
        else
        {
            StartCoroutine(PreInstanceParts());
        }
        mSawTut = PlayerPrefs.HasKey("saw_tutorial1") ? 2 : 0;
    }

    /// <summary>
    /// Builds one part type per frame; until it finishes, later mFreeParts entries are still null,
    /// which AddPart tolerates but CreateUnderGround and CreateAirChunk do not.
    /// </summary>
    private IEnumerator PreInstanceParts()
    {
        for (int i = 0; i < mFreeParts.Length; i ++)
        {
            List<GameObject> free = new List<GameObject>();
            List<GameObject> all = new List<GameObject>();
            for (int x = 0; x < parts[i].maxUsed; x ++)
            {
                GameObject go = Instantiate(parts[i].prefab) as GameObject;
                go.transform.parent = transform;
                go.SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
                free.Add(go);
                all.Add(go);
            }
            this.mAllParts[i] = all;
            this.mFreeParts[i] = free;
            this.mUsedParts[i] = new List<GameObject>();

            // The new instances stay active until the end of the frame before being hidden.
            yield return new WaitForEndOfFrame();
            foreach (GameObject go in free)
            {
                go.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Hides direct children on layers 11, 12 and 13 without returning them to any pool.
	/// </summary>
	public void ClearChunk(GameObject dettachFrom) {
		foreach (Transform trans in dettachFrom.transform) {
			if (trans.gameObject.layer == 11 ||
				trans.gameObject.layer == 12 ||
				trans.gameObject.layer == 13) {

				trans.gameObject.SetActive(false);
			}
		}
	}
	
    /// <summary>
    /// Rebuilds every free list from mAllParts, deactivates any part still in use and resets its
    /// physics, then clears what remains under both holders.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < mAllParts.Length; i ++)
        {
            mFreeParts[i].Clear();
            mUsedParts[i].Clear();

            for (int x = 0; x < mAllParts[i].Count; x ++)
            {
                GameObject go = mAllParts[i][x];

                if (go.activeSelf)
                {
                    go.SendMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);

                    go.SetActive(false);

                    if (go.rigidbody && !go.rigidbody.isKinematic)
                    {
                        go.rigidbody.velocity = Vector3.zero;
                        go.rigidbody.angularVelocity = Vector3.zero;
                        go.rigidbody.isKinematic = true;
                    }
                }
                // Parts ClearChunk hid leave their holder too, so DestroyChunk cannot pool them again.
                go.transform.parent = transform;
                this.mFreeParts[i].Add(go);
            }
        }
        // GameObject.Find returns null for a missing or inactive holder, and DestroyChunk ignores
        // null.
        DestroyChunk(GameObject.Find("Chunk_A"));
        DestroyChunk(GameObject.Find("Chunk_B"));
    }

    /// <summary>
    /// Must run before NextChunk and BeginUnderGround; it finds both holders by name and resets all
    /// run counters.
    /// </summary>
    public void Restart(ErController player)
    {
        this.holderA = GameObject.Find("Chunk_A").GetComponent<ErChunkHolder>();
        this.holderB = GameObject.Find("Chunk_B").GetComponent<ErChunkHolder>();

        mTotalBags = 0;
        mCurrentBag = 0;
        player.debugRunSpeed = 0f;


        if (useBag)
        {
            // Starting at a later bag adds the speedIncrement of every earlier bag, so a start
            // index of 2 adds the increments of bags 0 and 1.
            if (User.sStartBagIdx != -1)
            {
                int i = 0;
                mCurrentBag = User.sStartBagIdx;
                foreach (ErBagInfo info in bags)
                {
                    if (i == mCurrentBag) break;
                    player.debugRunSpeed += info.bag.speedIncrement;
                    i ++;
                }
            }
            // The number of surface chunks to play in this bag before switching, drawn between the
            // bag's min and max.
            mMaxChunks = ZKSRandom.Range(bags[mCurrentBag].chunkCountMin, bags[mCurrentBag].chunkCountMax);
            // Every ErChunkBag in the scene is rebuilt at each restart.
            Object[] bagObjects = FindObjectsOfType(typeof(ErChunkBag));
            foreach (ErChunkBag bag in bagObjects)
            {
                bag.Create();
            }
        }

        mCurrentChunk = null;
        mChunkIdx = 0;
        mChunkCount = 0;
        mIsUnderGround = false;

        // A tutorial that ended but was not yet saved is played again from the start.
        if (mSawTut == 1)
            mSawTut = 0;
    }
    public void SetSkyBoxSaturation(SkyboxSaturation sat)
    {
        mSkySat = sat;
    }

    /// <summary>
    /// Clears the holder, may advance to the next bag, fills the holder with the next layout and
    /// then raises onNextChunk.
    /// </summary>
    public void NextChunk(GameObject attachTo, ErController player, bool isInit = false)
    {
        DestroyChunk(attachTo);

        // Bags only change once the tutorial has finished and the chunk count has been reached;
        // mChunkCount only grows on surface chunks, so with mMaxChunks 3 the fourth surface call
        // switches bags.
        if (useBag && mSawTut > 0 && mChunkCount >= mMaxChunks)
        {
            mChunkCount = 0;

            ErChunkBag oldbag = bags[mCurrentBag].bag;
            player.IncrementRunSpeed(oldbag.speedIncrement);
            // A nextBagIndex of -1 means go to the following bag, wrapping around; with four bags,
            // bag 3 goes to bag 0.
            int next = bags[mCurrentBag].nextBagIndex;

            if (next != -1)
            {
                mCurrentBag = next;
            }
            else
            {
                mCurrentBag ++;

                if (mCurrentBag >= bags.Length)
                {
                    mCurrentBag = 0;
                }
            }
            mTotalBags ++;

            ErChunkBag bag = bags[mCurrentBag].bag;
            // SetSkyBoxSaturation must have been called before the first bag change, because
            // mSkySat is read here.
            mSkySat.SetSaturation(bag.skyboxSaturation);
            mMaxChunks = ZKSRandom.Range(bags[mCurrentBag].chunkCountMin, bags[mCurrentBag].chunkCountMax);
        }

        ErChunkHolder attachedTo = attachTo.GetComponent<ErChunkHolder>();

        ErChunkData outData = null;

        bool wasUnderGround = false;
        if (mIsUnderGround)
        {
            mUndergroundChunkCount ++;

            if (mUndergroundChunkCount < undergroundChunkCount)
            {
                wasUnderGround = true;
                // Middle chunks are drawn between 1 and Length - 1, because index 0 is the entry
                // chunk used by BeginUnderGround and the last index is the exit chunk.
                int x = ZKSRandom.Range(1, undergroundChunks.Length - 1);
                CreateUnderGround(x, attachedTo);
                outData = undergroundChunks[x];
            }
            else if (mUndergroundChunkCount == undergroundChunkCount)
            {
                int ch = undergroundChunks.Length - 1;
                CreateUnderGround(ch, attachedTo);
                outData = undergroundChunks[ch];
                mIsUnderGround = false;
                wasUnderGround = true;
            }
        }
        else
        {
            // Surface holders are always 240 long; underground lengths are set in
            // CreateUnderGround.
            attachedTo.SetLength(240);
            mChunkCount ++;
        }

        if (!wasUnderGround)
        {
            if (useBag)
            {
                // When the run starts at a chosen bag, chunks[0] is played once first, and setting
                // mChunkIdx to 1 keeps it from repeating.
                if (User.sStartBagIdx != -1 && mChunkIdx == 0)
                {
                    CreateChunk(0, attachTo, player, false, isInit);
                    outData = chunks[0];
                    mChunkIdx = 1;
                }
                else if (mSawTut == 0)
                {
                    CreateChunk(mIdsInOrder[mChunkIdx], attachTo, player, false, isInit);
                    outData = chunks[mIdsInOrder[mChunkIdx]];
                    mChunkIdx ++;
                    if (mChunkIdx >= mIdsInOrder.Length)
                    {
                        mSawTut = 1;
                    }
                }
                else
                {
                    // Saving happens on the first bag chunk after the tutorial, so a Restart
                    // before that point replays the tutorial.
                    if (mSawTut == 1)
                    {
                        mSawTut = 2;
                        PlayerPrefs.SetInt("saw_tutorial1", 1);
                    }
                    // If the bag returns null, the previous chunk's id is reused, or 1 if there
                    // was none; outData is still null in that case.
                    int lastId = mCurrentChunk != null ? mCurrentChunk.id : 1;
                    mCurrentChunk = bags[mCurrentBag].bag.GetNext(mCurrentChunk);

                    if (mCurrentChunk == null)
                    {
                        CreateChunk(lastId, attachTo, player, false, isInit);
                    }
                    else
                    {
                        CreateChunk(mCurrentChunk.id, attachTo, player, mCurrentChunk.isMirror, isInit);
                    }
                    outData = mCurrentChunk;
                }
            }
            else
            {
                CreateChunk(mIdsInOrder[mChunkIdx], attachTo, player, false, isInit);
                outData = chunks[mIdsInOrder[mChunkIdx]];
                // Wraps the index, so with three names the order is 0, 1, 2, 0.
                mChunkIdx = (mChunkIdx + 1) % mIdsInOrder.Length;
            }
        }

        if (onNextChunk != null)
        {
            onNextChunk(outData);
        }
    }

    /// <summary>
    /// Builds the entry chunk into both holders while each is moved to the origin, so parts placed
    /// at their layout positions end up offset by the holder once it is moved back.
    /// </summary>
    public void BeginUnderGround()
    {
        mUndergroundChunkCount = 0;

        Vector3 prev = holderA.transform.position;
        holderA.transform.position = Vector3.zero;
        CreateUnderGround(0, holderA);
        holderA.transform.position = prev;

        prev = holderB.transform.position;
        holderB.transform.position = Vector3.zero;
        CreateUnderGround(0, holderB);
        holderB.transform.position = prev;

        mIsUnderGround = true;

    }
    public void EndUnderGround()
    {
        mIsUnderGround = false;
    }
    public bool IsUnderGround()
    {
        return mIsUnderGround;
    }

    private void CreateUnderGround(int id, ErChunkHolder attachTo)
    {
        // Entry and exit chunks are 240 long and middle chunks 480.
        if (id == 0 || id == undergroundChunks.Length - 1)
            attachTo.SetLength(240);
        else
            attachTo.SetLength(480);

        ErChunkData chunk = undergroundChunks[id];

        foreach (ErChunkPart erPart in chunk.parts)
        {
            // Takes the first free instance; if the pool is empty it logs a warning and skips that
            // part.
            List<GameObject> free = mFreeParts[erPart.idx];
            if (free.Count <= 0)
            {
                Debug.LogWarning("Not enough parts!!!!" + erPart.idx);
            }
            else
            {
                GameObject go = free[0];
                go.name = erPart.idx.ToString();
                go.GetComponent<ErRecyclePart>().id = erPart.idx;
                go.transform.position = erPart.pos;
                go.transform.rotation = erPart.rot;
                go.transform.parent = attachTo.transform;
                go.SetActive(true);
                go.SendMessage("OnCreate", 0, SendMessageOptions.DontRequireReceiver);
                free.Remove(go);
                mUsedParts[erPart.idx].Add(go);
            }
        }
    }

    /// <summary>
    /// Takes a free instance of partId and places it under attachTo. It returns null if that pool
    /// is empty or not built yet.
    /// </summary>
    public GameObject AddPart(int partId, Vector3 pos, Quaternion rot, GameObject attachTo, bool isMirror, float time, bool useParentPos = false)
    {
        GameObject go = null;
        List<GameObject> free = mFreeParts[partId];

        if (free == null || free.Count <= 0)
        {
            Debug.LogWarning("Not enough parts!!!!" + partId);
            return null;
        }
        else
        {
            go = free[0];
            go.GetComponent<ErRecyclePart>().id = partId;
            go.name = partId.ToString();

            mTmpPos = pos;

            // Mirroring flips x only for parts on layers 11 to 13, so a mirrored part at (3, 0,
            // 50) on layer 12 under a holder at (0, 0, 240) with useParentPos lands at (-3, 0,
            // 290).
            if (isMirror)
            {
                if (go.layer == 12 || go.layer == 11 ||
					go.layer == 13)
				{
                    mTmpPos.x = -mTmpPos.x;
                }
            }
            go.SetActive(true);
            go.transform.parent = attachTo.transform;
			// useParentPos adds the holder's world position, not its rotation, so pos is treated
			// as an offset.
			if(useParentPos){
				mTmpPos += go.transform.parent.position;
			}
			go.transform.position = mTmpPos;
            go.transform.rotation = rot;

            // Pooled parts are always handed out kinematic; RemovePart and Clear also restore
            // this.
            if (go.rigidbody)
            {
                go.rigidbody.isKinematic = true;
            }
            // time is the number of seconds since the chunk was requested, which is 0 for parts
            // placed at once.
            go.SendMessage("OnCreate", time, SendMessageOptions.DontRequireReceiver);
            free.Remove(go);
            mUsedParts[partId].Add(go);

            return go;
        }
    }

    /// <summary>
    /// With isInit every part is placed now; otherwise AddParts places one part per frame. When
    /// mirrored, parts with a mirrorIdx of -1 are left out and the rest use the mirror part type.
    /// </summary>
    private void CreateChunk(int id, GameObject attachTo, ErController player, bool isMirror, bool isInit)
    {
        this.mAddPartInfo.id = id;
        this.mAddPartInfo.attachTo = attachTo;
        this.mAddPartInfo.isMirror = isMirror;
        this.mAddPartInfo.time = Time.time;
        
        if (isInit)
        {

            ErChunkData chunk = chunks[id];

            foreach (ErChunkPart erPart in chunk.parts)
            {
                if (isMirror)
                {
                    if (erPart.mirrorIdx != -1)
                    {
                        AddPart(erPart.mirrorIdx, erPart.pos, erPart.rot, attachTo, isMirror, 0, true);
                    }
                }
                else
                {
                    AddPart(erPart.idx, erPart.pos, erPart.rot, attachTo, isMirror, 0, true);
                }
            }
        }
        else
        {
            StartCoroutine(AddParts(mAddPartInfo));
        }

        // While the player is flying, an air layout is laid over the new chunk.
        if (player.GetIsFlying())
        {
            CreateAirChunk(attachTo, player);
        }

    }
    /// <summary>
    /// Reads the chunk at run time, so a part placed several frames late gets a larger time value.
    /// </summary>
    private IEnumerator AddParts(AddPartInfo info)
    {
        ErChunkData chunk = chunks[info.id];

        foreach (ErChunkPart erPart in chunk.parts)
        {
            if (info.isMirror)
            {
                if (erPart.mirrorIdx != -1)
                {
                    AddPart(erPart.mirrorIdx, erPart.pos, erPart.rot, info.attachTo, info.isMirror, Time.time - info.time, true);
                }
                else
                {
                    // Skipped mirror parts do not cost a frame, because the yield is only reached
                    // after a part is placed.
                    continue;
                }
            }
            else
            {
                AddPart(erPart.idx, erPart.pos, erPart.rot, info.attachTo, info.isMirror, Time.time - info.time, true);
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Places a random air layout only as far as the remaining mount time reaches, measured from
    /// half a chunk in.
    /// </summary>
    public void CreateAirChunk(GameObject attachTo, ErController player, bool inIsExistingChunk = false)
    {
        attachTo.SendMessage("SetAirChunk", true);

        GameObject go = null;
        ErChunkData chunk = airChunks[ZKSRandom.Range(0, airChunks.Length)];

        // With a run speed of 20 and a multiplier of 1.5, runSpeed is 30 and the 240-unit half
        // takes 8 seconds; with 12 seconds left, 4 remain after the half, so hasCut is set and
        // maxZ is 120.
        float runSpeed = player.GetRunSpeed() * player.flySpeedMultiplier;
        float timeToChunkHalf = 240f / runSpeed;
        float timeLeft = player.GetMountTimeLeft();
        bool hasCut = false;
        // With less than half a chunk of time left, nothing is placed, but SetAirChunk has already
        // been sent.
        if (timeLeft < timeToChunkHalf) return;
        timeLeft -= timeToChunkHalf;
        float maxZ = 0f;
        if (timeLeft <= timeToChunkHalf)
        {
            hasCut = true;
            maxZ = runSpeed * timeLeft;
        }


        foreach (ErChunkPart erPart in chunk.parts)
        {
            List<GameObject> free = mFreeParts[erPart.idx];
            if (free.Count <= 0)
            {
                Debug.LogWarning("Not enough parts!!!!" + erPart.idx);
            }
            else
            {
                go = free[0];
                if (go)
                {
                    go.name = erPart.idx.ToString();
                    go.GetComponent<ErRecyclePart>().id = erPart.idx;
                    go.transform.parent = attachTo.transform;
                    // ErChunkPart is a class, so this write changes the stored air layout itself,
                    // and the y value persists between calls.
                    erPart.pos.y = player.ceiling + 6;
                    go.transform.position = erPart.pos + go.transform.parent.transform.position;
                    go.transform.rotation = erPart.rot;


                    // Parts skipped here, or by the cut below, are unparented but stay inactive in
                    // the free list.
                    if (inIsExistingChunk)
                    {
                        if (go.transform.position.z < 110)
                        {
                            go.transform.parent = null;
                            continue;
                        }
                    }
                    if (hasCut)
                    {
                        if (go.transform.position.z > maxZ)
                        {
                            go.transform.parent = null;
                            continue;
                        }
                    }

                    go.SetActive(true);
                    go.SendMessage("OnCreate", 0, SendMessageOptions.DontRequireReceiver);
                    free.Remove(go);
                    mUsedParts[erPart.idx].Add(go);
                }
            }
        }
    }

    /// <summary>
    /// Sends OnDestroy to any child. A part with ErRecyclePart is reset, moved back under the
    /// manager and returned to its free list. Other children are detached and hidden unless they
    /// are tagged FxTemporaire, in which case they are left as they are.
    /// </summary>
    public void RemovePart(GameObject inPart)
    {
        inPart.SendMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);

        int inPartId;

        ErRecyclePart part = inPart.GetComponent<ErRecyclePart>();
        if (part != null)
        {
            inPartId = part.id;

            // Restore to kinematic state.
            if (inPart.rigidbody && !inPart.rigidbody.isKinematic)
            {
                inPart.rigidbody.velocity = Vector3.zero;
                inPart.rigidbody.angularVelocity = Vector3.zero;
                inPart.rigidbody.isKinematic = true;
            }

            // Put back into pool.
            inPart.transform.parent = transform;
            // The id was written onto ErRecyclePart when the part was taken from the pool.
            mUsedParts[inPartId].Remove(inPart);
            mFreeParts[inPartId].Add(inPart);
            inPart.SetActive(false);
        }
        else if (inPart.tag != "FxTemporaire")
        {
            inPart.transform.parent = null;
            inPart.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing for a null holder.
    /// </summary>
    private void DestroyChunk(GameObject dettachFrom)
    {
        if (dettachFrom)
        {
            Transform child;

            // The order is important when destroying as we want certain gameobjects to do it's OnDestroy last.

            int count = dettachFrom.transform.childCount;
            // Walking backwards keeps the remaining indexes valid while RemovePart moves each
            // child out of the holder.
            for (int i = count - 1; i >= 0; i --)
            {
                child = dettachFrom.transform.GetChild(i);

                RemovePart(child.gameObject);
            }
        }
    }
}
