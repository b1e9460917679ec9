/*
 * Forwards this object's 2D collision enter, stay and exit callbacks to a chosen parent object, so
 * components there can react to a child's collider.
 */
using UnityEngine;

namespace LORVINEX
{
public class ChildCollision2D : ALTBehaviour
{
	public GameObject parent;

    void OnCollisionEnter2D(Collision2D col)
    {
        // Without a receiver the message is simply dropped.
        if (parent != null)
            parent.SendMessage("OnCollisionEnter2D", col, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionStay2D(Collision2D col)
    {
        if (parent != null)
            parent.SendMessage("OnCollisionStay2D", col, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionExit2D(Collision2D col)
    {
        if (parent != null)
            parent.SendMessage("OnCollisionExit2D", col, SendMessageOptions.DontRequireReceiver);
    }
}
}
