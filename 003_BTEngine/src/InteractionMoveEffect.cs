/*
 * Moves this object with its TweenPosition: StartPlay tweens from startMovePosition to
 * toMovePosition, and OutPlay plays the same tween in reverse. When inPlayer is set, the player's
 * transform is parented under this object with its nav mesh agent off, so the player rides along.
 * MoveEnd, scheduled for when the tween ends, turns the agent back on and restores the old parent.
 * Start has to run before either play method, because that is where mTweenPosition is fetched.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class InteractionMoveEffect : InteractionEffect {

    public bool inPlayer;
    public float duration;
    public float delay;

    public Vector3 startMovePosition = Vector3.zero;
    public Vector3 toMovePosition = Vector3.zero;

    Transform playerLastParent;
	TweenPosition mTweenPosition;

	// Use this for initialization
	void Start () {
        // RequireComponent normally guarantees the tween, and AddComponent covers its absence.
        mTweenPosition = gameObject.GetComponent<TweenPosition>();
        if(mTweenPosition == null) {
			mTweenPosition = gameObject.AddComponent<TweenPosition>();
		}
	}

    // Update is called once per frame
    void Update()
    {

    }

    public override void StartPlay()
    {
		mTweenPosition.from = startMovePosition;
		mTweenPosition.to = toMovePosition;
		mTweenPosition.duration = duration;
		mTweenPosition.delay = delay;
		// Resetting before enabling makes every play start from the new from value, not from where
		// the last tween stopped.
		mTweenPosition.ResetToBeginning();
        mTweenPosition.enabled = true;
        mTweenPosition.Play(true);
        if (inPlayer && CreateScene.mPlayerEntityController != null)
        {
           
            // The old parent is saved even when no EntityController is found; in that case the
            // player is not reparented, and MoveEnd later leaves it alone too.
            playerLastParent = CreateScene.mPlayerEntityController.transform.parent;
            EntityController tPlayerEntityController = CreateScene.mPlayerEntityController.GetComponent<EntityController>();
            if (tPlayerEntityController != null)
            {
                tPlayerEntityController.EnableNavMeshAgent(false);
                CreateScene.mPlayerEntityController.transform.parent = transform;
            }
        }

        // Matches the tween's end: with duration 2 and delay 0.5, MoveEnd runs 2.5 seconds later.
        Invoke("MoveEnd", duration + delay);
    }

    public override void OutPlay()
    {
        mTweenPosition.from = toMovePosition;
        mTweenPosition.to = startMovePosition;
        mTweenPosition.duration = duration;
        mTweenPosition.delay = delay;
        mTweenPosition.ResetToBeginning();
        mTweenPosition.enabled = true;
        mTweenPosition.Play(true);
        if (inPlayer && CreateScene.mPlayerEntityController != null)
        {

            playerLastParent = CreateScene.mPlayerEntityController.transform.parent;
            EntityController tPlayerEntityController = CreateScene.mPlayerEntityController.GetComponent<EntityController>();
            if (tPlayerEntityController != null)
            {
                tPlayerEntityController.EnableNavMeshAgent(false);
                CreateScene.mPlayerEntityController.transform.parent = transform;
            }
        }

        Invoke("MoveEnd", duration + delay);
    }

    void MoveEnd()
    {
        // inPlayer is read again here, so changing it while a tween plays decides whether the
        // player is released.
        if (!inPlayer || CreateScene.mPlayerEntityController == null)
        {
            return;
        }
        EntityController tPlayerEntityController = CreateScene.mPlayerEntityController.GetComponent<EntityController>();
        if (tPlayerEntityController != null)
        {
            tPlayerEntityController.EnableNavMeshAgent(true);
            // Restores the parent saved by the most recent StartPlay or OutPlay.
            CreateScene.mPlayerEntityController.transform.parent = playerLastParent;
        }
    }
}
