/*
 * A tap target that pulses between pulseScaleMin and pulseScaleMax times its starting scale and
 * waits duration seconds of unscaled time for a tap or click. A press inside its circle scores
 * Perfect and running out of time scores Miss; either way OnDone posts a TimingCircleDone
 * notification carrying this object and the result, then deactivates the object. Init restarts the
 * countdown and the pulse, and is called from Start and by code that reuses the circle.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class TargetCircle : LORVINEX.ALTBehaviour 
{
    public InfoClip clipTap;

    public  float duration = 2.0f;
    public  float pulseDuration = 0.5f;
    public float pulseScaleMin = 0.8f;
    public float pulseScaleMax = 1.2f;

    private float   durationLeft = 1.0f;
    private TimingResult result;

    private Vector3 startScale;

    public void Start()
    {
        startScale = this.transform.localScale;

        Init();
    }

    public void Init()
    {
        durationLeft = duration;

        // When Init runs before Start has recorded the scale, the scale is recorded here instead.
        if(startScale == Vector3.zero)
        {
            startScale = this.transform.localScale;
        }

        this.transform.localScale = startScale * pulseScaleMin;


        Hashtable args = new Hashtable();
        args.Add("scale", startScale * pulseScaleMax);
        args.Add("time", pulseDuration);
        args.Add("easeType", "easeInOutQuad");
        args.Add("loopType", "pingPong");
        args.Add("ignoretimescale", true);
        // The pulse ping-pongs from the minimum to the maximum scale every pulseDuration seconds
        // and ignores time scale, matching the unscaled countdown.
        iTween.ScaleTo(this.gameObject, args);
    }

    public void Restart()
    {
        durationLeft = duration;
    }

    public void OnDisable()
    {
        iTween.Stop(this.gameObject);
    }

    public void Update()
    {
        UpdateInput();

        // Once the countdown is at or below zero it stays idle until Init or Restart set it again,
        // though input is still read every frame.
        if(durationLeft <= 0.0f)
        {
            return;
        }

        durationLeft -= Time.unscaledDeltaTime;

        if(durationLeft < 0.0f)
        {
            Util.Log("Missed!");
            result = TimingResult.Miss;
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
        // is the hit point, which is the zero vector when nothing is hit.
        t.z += -1.0f;
        r.origin = t;

        return Physics2D.Raycast(r.origin, r.direction).point;
    }

    private void TouchPressed(Vector2 pos)
    {
        pos = ScreenToWorld(pos);
        var renderer = this.gameObject.GetComponent<Renderer>();

        if(renderer == null)
        {
            return;
        }

        Vector2 center = renderer.bounds.min;
        // The radius is the horizontal distance from the object's position to the left edge of its
        // renderer bounds. Example: position x 2 and bounds min x 1.5 give radius 0.5, so presses
        // within 0.5 world units hit.
        float radius = Mathf.Abs(this.transform.position.x - center.x);
        Vector2 sub = pos - (Vector2)this.transform.position;

        if(sub.sqrMagnitude <= radius * radius)
        {
            if(clipTap != null)
            {
                GetAudioMgr().PlaySFX(clipTap.clip, clipTap.volume);
            }

            result = TimingResult.Perfect;
            OnDone();
            // Zeroing the countdown after OnDone stops it even if the object is enabled again
            // without Init.
            durationLeft = 0.0f;
        }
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
