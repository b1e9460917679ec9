/*
 * Drives a 2D rigidbody at a fixed velocity while running; running starts and stops on the
 * notification types listed in the inspector, subscribed once in Start.
 */
using UnityEngine;

namespace LORVINEX
{
public class AutoRun : ALTBehaviour
{
    public Vector2      direction = new Vector2(1, 0);
    public float        speedLimit = 8f;
    public bool         runOnStart;
    public NotifyType[] runOnNotify;
    public NotifyType[] stopOnNotify;
    private bool        isRunning;

	// Use this for initialization
	void Start ()
	{
        if (GameMgr.Instance != null && GameMgr.Instance.GetNotifyMgr() != null)
        {
            foreach (NotifyType nt in runOnNotify)
            {
                GetNotifyMgr().AddListener(nt, new NotifyMgr.NotifyDelegate(OnStartRunning));
            }
            foreach (NotifyType nt in stopOnNotify)
            {
                GetNotifyMgr().AddListener(nt, new NotifyMgr.NotifyDelegate(OnStopRunning));
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    void FixedUpdate()
    {
        if (!isRunning)
            return;

        Vector2 limit = direction * speedLimit;
        // Velocity is overwritten every physics step, not added to; direction is not normalized,
        // so (1,0) with limit 8 gives (8,0) but (1,1) gives a speed of about 11.3.
        rigidbody2D.velocity = limit;
    }

    private void OnStartRunning(Notify n)
    {
        isRunning = true;
    }

    private void OnStopRunning(Notify n)
    {
        isRunning = false;
    }
}
}
