/*
 * Starts a named tutorial when this object's renderers come into the main camera's view while the
 * game state is playing, unless a saved flag says the tutorial is done. Start measures the
 * combined 2D bounds of all child renderers with the object moved to the origin. A coroutine
 * started in OnEnable then polls every 0.05 seconds, shifts those bounds by the current position
 * and asks Util whether they are in view.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{

public class StartTutorialOnEnterScene : ALTBehaviour
{
	[SerializeField]
	private string tutorialName = string.Empty;

    [SerializeField]
    private string prefsTypeFlag = string.Empty;

	private bool tutorialStarted;
	private bool tutorialDone;
    private bool isInCamera;
    /// <summary>
    /// Starts as an empty box at the origin, so the merged bounds always include the object's own
    /// origin point.
    /// </summary>
    private Bounds localBounds = new Bounds(Vector3.zero, Vector3.zero);

    private void OnEnable()
    {
        tutorialStarted = false;
        isInCamera = false;

        // This runs before Start on first enable, so the coroutine's first check sees tutorialDone
        // still false; the start in view checks it again once Start has read the flag.
        StartCoroutine(CheckIsInMainCamera());
    }

    private void Start()
    {
        ComputeBounds();

        if(GetUserDataMgr() != null)
        {
            // The tutorial counts as done only when the stored integer is exactly 1; a missing key
            // reads as 0.
            tutorialDone = GetUserDataMgr().GetInt(prefsTypeFlag, 0) == 1;
        }
    }

	private void Update()
	{
	}

    private void ComputeBounds()
    {
        var position = this.transform.position;
        // Moving to the origin first makes the renderer bounds relative to the object's position,
        // so the coroutine can add the current position later.
        this.transform.position = Vector3.zero;
        GetBoundsRecursive(this.transform);
        this.transform.position = position;
    }

    private void GetBoundsRecursive(Transform t)
    {
        if(t == null)
        {
            return;
        }

        if(t.renderer != null)
        {
            var b = t.renderer.bounds;
            var min = localBounds.min;
            var max = localBounds.max;

            // Only x and y are widened; z stays at the zero of the starting box.
            if(b.min.x < min.x)
            {
                min.x = b.min.x;
            }

            if(b.min.y < min.y)
            {
                min.y = b.min.y;
            }

            if(b.max.x > max.x)
            {
                max.x = b.max.x;
            }

            if(b.max.y > max.y)
            {
                max.y = b.max.y;
            }

            localBounds.min = min;
            localBounds.max = max;
        }

        foreach(Transform child in t)
        {
            GetBoundsRecursive(child);
        }
    }

    private IEnumerator CheckIsInMainCamera()
    {
        if(GetGameStateMgr() == null || tutorialDone)
        {
            yield break;
        }

        var gsMgr = GetGameStateMgr();
        var gs = gsMgr.GetCurrentState();

        if(gs == null)
        {
            yield break;
        }

        while(true)
        {
            yield return new WaitForSeconds(0.05f);

            var prev = isInCamera;
            var b = localBounds;

            b.min += this.transform.position;
            b.max += this.transform.position;

            isInCamera = Util.IsInMainCamera(b);

            // Visibility is still updated while not playing, so an object that entered view during
            // a pause does not start the tutorial once play resumes.
            if(!gs.IsPlaying())
            {
                continue;
            }

            // Fires on a change from out of view to in view; since isInCamera starts false, being
            // in view at the first poll also counts, and tutorialStarted keeps it to one start per
            // enable.
            if(prev != isInCamera && isInCamera && !tutorialStarted && !tutorialDone)
            {
                GetTutorialMgr().StartTutorial(tutorialName);
                tutorialStarted = true;
            }
        }
    }
}

}
