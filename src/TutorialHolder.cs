/*
 * Registers this object with the tutorial manager on Start, then links its child TutorialStep
 * components in hierarchy order. Each step points to the next one unless it is marked isLast.
 * Children without a TutorialStep are skipped without breaking the chain.
 */
using UnityEngine;

namespace LORVINEX
{
    public class TutorialHolder : ALTBehaviour
    {
        private void Start()
        {
            if (GetTutorialMgr() != null)
            {
                GetTutorialMgr().RegisterTutorialHolder(gameObject);
            }

            TutorialStep previousStep = null;
            foreach (Transform child in transform)
            {
                TutorialStep step = child.GetComponent<TutorialStep>();
                if (step == null)
                {
                    continue;
                }

                if (previousStep != null)
                {
                    if (!previousStep.info.isLast)
                    {
                        previousStep.SetNext(step);
                    }
                }

                // Every step, including one marked isLast, becomes the previous step for the next
                // child found.
                previousStep = step;
            }
        }
    }

}
