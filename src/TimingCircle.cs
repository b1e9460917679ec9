/*
 * A shrinking-ring timing target: over duration seconds of unscaled time the outer ring's scale
 * falls linearly from 3 to 0 while its colour follows a ramp that is green near scale 1 and orange
 * elsewhere. A press inside the inner sprite's circle grades the current ring scale as Perfect,
 * Early or Late, and running out of time is a Miss. Each case plays its clip, posts
 * TimingCircleDone with this object and the result, and deactivates the object; Init and Restart
 * reset the countdown.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class TimingCircle : LORVINEX.ALTBehaviour 
{
    public GameObject   inner;
    public GameObject   outer;

    public AudioClip    clipPerfect;
    public AudioClip    clipEarly;
    public AudioClip    clipLate;
    public AudioClip    clipMiss;

    public  float   duration = 2.0f;
    private float scaleStart = 3.0f;
    private float scaleOk = 1.5f;
    private float scalePerfect = 1.0f;
    private float scaleBad = 0.5f;
    private float scaleThreshold = 0.2f;

    private float   scaleCurrent = 3.0f;
    private float   scaleEnd = 0.0f;
    private float   durationLeft = 1.0f;
    private TimingResult result;

    private ColorRamp ramp = new ColorRamp();

    public void Start()
    {
        float totalScale = scaleStart;

        Color orangey = new Color(1.0f, 0.65f, 0.0f, 1.0f);

        // Each key sits at the fraction of the shrink where the ring reaches that scale, 1 -
        // scale/3. Scales 3, 1.5, 1, 0.5 and 0 map to 0, 0.5, 0.667, 0.833 and 1, so the ring is
        // green two-thirds of the way through.
        ramp.Add(orangey, 1.0f - ((scaleStart - scaleEnd)/totalScale));
        ramp.Add(orangey, 1.0f - ((scaleOk - scaleEnd)/totalScale));
        ramp.Add(Color.green, 1.0f - ((scalePerfect - scaleEnd)/totalScale));
        ramp.Add(orangey, 1.0f - ((scaleBad - scaleEnd)/totalScale));
        ramp.Add(orangey, 1.0f - ((scaleEnd - scaleEnd)/totalScale));

        Init();
    }

    public void Init()
    {
        durationLeft = duration;
    }

    public void Restart()
    {
        durationLeft = duration;
    }

    private void Update()
    {
        UpdateInput();

        if(durationLeft <= 0.0f)
        {
            return;
        }

        durationLeft -= Time.unscaledDeltaTime;

        if(durationLeft >= 0.0f)
        {
            if(outer)
            {
                // percent runs from 0 to 1 as time passes. Example: duration 2 with 0.5 seconds
                // left gives percent 0.75 and ring scale Lerp(3, 0, 0.75) = 0.75.
                float percent = 1.0f - (durationLeft/duration);

                scaleCurrent = Mathf.Lerp(scaleStart, scaleEnd, percent);
                outer.transform.localScale = new Vector3(scaleCurrent, scaleCurrent, 1.0f);

                //Draw a fine pulse of the Color by using the ColorRamp:
                Color c = ramp.GetColor(percent);
                Util.SetSpriteColor(outer, c);
            }
        }
        else
        {
            Util.Log("Missed!");
            result = TimingResult.Miss;
            GetAudioMgr().PlaySFX(clipMiss);
            OnDone();
        }
    }

    private void UpdateInput()
    {
        // Only the first touch is checked, and only in the frame it begins; without touches a left
        // mouse press is used.
        if (Input.touchCount > 0)
        {
            Touch firstTouch = Input.GetTouch(0);
            TouchPhase phase = firstTouch.phase;
            Vector2 touchPosition = Input.GetTouch(0).position;
            
            switch(phase)
            {
            case TouchPhase.Began:
                TouchPressed(touchPosition);
                break;
            }
        }

        else
        {
            Vector2 mousePos = Input.mousePosition;
            if(Input.GetMouseButtonDown(0))
            {
                TouchPressed(mousePos);
            }
        }

    }

    private Vector3 ScreenToWorld(Vector3 screen)
    {
        Ray r = Camera.main.ScreenPointToRay(screen);
        var t = r.origin;
        // The ray origin is moved one unit back along z before the 2D raycast; the returned point
        // is the zero vector when nothing is hit.
        t.z += -1.0f;
        r.origin = t;

        return Physics2D.Raycast(r.origin, r.direction).point;
    }

    private void TouchPressed(Vector2 pos)
    {
        pos = ScreenToWorld(pos);

        if(inner == null)
        {
            return;
        }

        var renderer = inner.GetComponent<Renderer>();

        if(renderer == null)
        {
            return;
        }

        Vector2 center = renderer.bounds.min;
        // The hit radius is the horizontal distance from the inner sprite's position to the left
        // edge of its renderer bounds, so the test is a circle around the inner sprite.
        float radius = Mathf.Abs(inner.transform.position.x - center.x);
        Vector2 sub = pos - (Vector2)inner.transform.position;

        if(sub.sqrMagnitude <= radius * radius)
        {
            // Perfect covers ring scales from 0.8 to 1.2 inclusive; a larger ring means the press
            // came early, a smaller one late. Example: a press at scale 1.3 is Early, at 0.6 Late.
            float perfectMin = scalePerfect - scaleThreshold;
            float perfectMax = scalePerfect + scaleThreshold;

            if(CheckRange(scaleCurrent, perfectMin, perfectMax))
            {
                Util.Log("Clicked Perfect");
                result = TimingResult.Perfect;
                GetAudioMgr().PlaySFX(clipPerfect);
            }
            else if(scaleCurrent > perfectMax)
            {
                Util.Log("Clicked Early");
                result = TimingResult.Early;
                GetAudioMgr().PlaySFX(clipEarly);
            }
            else if(scaleCurrent < perfectMin)
            {
                Util.Log("Clicked Late");
                result = TimingResult.Late;
                GetAudioMgr().PlaySFX(clipLate);
            }

            OnDone();
            // Zeroing the countdown after OnDone stops it even if the object is enabled again
            // without Init.
            durationLeft = 0.0f;
        }
    }

    private bool CheckRange(float current, float min, float max)
    {
        return min <= current && current <= max;
    }

    private void OnDone()
    {
        Hashtable data = new Hashtable();
        data.Add("gameobject", this.gameObject);
        data.Add("result", this.result);

        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            nm.PostNotify(NotifyType.TimingCircleDone, this, data);
        }

        this.gameObject.SetActive(false);
    }
}

}
