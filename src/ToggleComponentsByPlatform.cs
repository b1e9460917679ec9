/*
 * Turns selected Behaviour components on or off depending on the platform the app is running on.
 * Each PlatformCondition pairs one RuntimePlatform with a list of component and enabled-state
 * pairs. A single pass runs once, in Awake when onAwake is set and in Start otherwise. It applies
 * every condition whose platform equals Application.platform, in list order, so a later entry wins
 * when two touch the same component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX
{
    [Serializable]
    public class ComponentAction
    {
        /// <summary>
        /// The Behaviour whose enabled flag is set; a null entry is skipped.
        /// </summary>
        public UnityEngine.Behaviour component;
        /// <summary>
        /// The enabled value written to the component when its platform condition matches.
        /// </summary>
        public bool setTo;

        public ComponentAction()
        {
            component = null;
            setTo = false;
        }
    }

    [Serializable]
    public class PlatformCondition
    {
        public RuntimePlatform condition;
        public List<ComponentAction> components;

        public PlatformCondition()
        {
            // New conditions default to Android with an empty action list.
            condition = RuntimePlatform.Android;
            components = new List<ComponentAction>();
        }
    }

    public class ToggleComponentsByPlatform : ALTBehaviour
    {
        [Tooltip("If true, script will trigger on Awake(); triggers on Start() if false")]
        public bool onAwake = false;

        public List<PlatformCondition> conditions = new List<PlatformCondition>();
        private void Awake()
        {
            // Only one of Awake and Start applies the changes, so the pass runs once per component
            // lifetime.
            if (onAwake)
            {
                ApplyPlatformChanges();
            }
        }
        private void Start()
        {
            if (!onAwake)
            {
                ApplyPlatformChanges();
            }
        }

        private void ApplyPlatformChanges()
        {
            Util.LogDebug("Toggling components, platform is " + Application.platform);
            foreach (PlatformCondition pcon in conditions)
            {
                // Conditions with no action list are skipped without failing the loop.
                if (pcon.components == null)
                {
                    continue;
                }

                if (pcon.condition != Application.platform)
                {
                    continue;
                }

                Util.LogDebug("Toggling condition met!");

                if (pcon.components == null)
                {
                    continue;
                }
                foreach (ComponentAction comp in pcon.components)
                {
                    if (comp.component == null)
                    {
                        continue;
                    }
                    Util.LogDebug("Setting " + comp.component.name + " to " + comp.setTo);
                    comp.component.enabled = comp.setTo;
                }
            }
        }
    }
}
