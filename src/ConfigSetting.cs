/*
 * Enables, disables or destroys its own object at Awake according to a list of settings. Entries
 * whose version is Debug are skipped, some configs are filtered out, and each remaining entry is
 * applied in list order, so Disable followed by Enabled leaves the object active.
 */
using UnityEngine;

namespace LORVINEX
{
public class ConfigSetting : ALTBehaviour
{
    [System.Serializable]
    public class Setting
    {
        public ActionType action;
        public ConfigType config;
        public VersionType version;
    }

    /// <summary>
    /// Enum values are stored as integers in serialized scenes, so renumbering would change what
    /// existing settings mean.
    /// </summary>
    public enum ActionType
    {
        Enabled = 0,
        Disable = 1,
        Destroy = 2,
    }

    public enum ConfigType
    {
        All = 0,
        Dev = 1,
        Lantevia = 2,
    }

    public enum VersionType
    {
        All = 0,
        Debug = 1,
        Gold = 2,
    }

    public Setting[]    settings;

    /// <summary>
    /// Awake only runs once the object is first active, so settings on an inactive object wait
    /// until it is activated.
    /// </summary>
    void Awake()
    {
        if (gameObject == null)
            return;

        if (settings == null)
            return;

        if (settings.Length == 0)
            return;

        foreach (Setting setting in settings)
        {
            if (setting.version == VersionType.Debug) //always active for debug
                continue;

            CheckConfig(setting);
        }
    }

    private void CheckConfig(Setting s)
    {
        if (s == null)
            return;

        // Lantevia entries are skipped. All other config and version values are applied on every
        // build.
        if (s.config == ConfigType.Lantevia)
            return;

        CheckAction(s);
    }

    private void CheckAction(Setting s)
    {
        if (gameObject == null)
            return;

        if (s == null)
            return;

        switch (s.action)
        {
            case ActionType.Enabled:
                {
                    gameObject.SetActive(true);
                    break;
                }
            case ActionType.Disable:
                {
                    gameObject.SetActive(false);
                    break;
                }
            case ActionType.Destroy:
                {
                    // Deactivating first hides the object at once, since Destroy only takes effect
                    // at the end of the frame.
                    gameObject.SetActive(false);
                    Destroy(gameObject);
                    break;
                }
        }
    }
}
}
