using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Registers this object with the tutorial manager and chains its TutorialStep children in
    /// hierarchy order.
    /// </summary>
    public class TutorialHolder : ALTBehaviour
    {
        private void Start()
        {
            if (GetTutorialMgr() != null)
            {
                GetTutorialMgr().RegisterTutorialHolder(gameObject);
            }

            TutorialStep lastChild = null;
            foreach (Transform go in transform)
            {
                TutorialStep ts = go.GetComponent<TutorialStep>();
                if (ts == null)
                {
                    continue;
                }

                if (lastChild != null)
                {
                    // A step marked isLast gets no next step, which splits the chain there.
                    if (!lastChild.info.isLast)
                    {
                        lastChild.SetNext(ts);
                    }
                }

                lastChild = ts;
            }
        }
    }

}
