/*
 * Holds one notification's data in public fields, works out how long it has left before expiry,
 * and maps a short code string to one of three notification kinds.
 */
using System;

public class PlatformNotification
{
    #region Public Fields (9) 

    public int attachmentAmount;
    public string attachmentCode;
    public DateTime expiry;
    public int id;
    public string message;
    public DateTime retrievalTime;

    public DateTime serverTime;

    public string timestamp;
    public Type type;
    #endregion Public Fields 

    #region Properties (1) 
    #region Remaining Time (get) 
    public TimeSpan RemainingTime
    {
        get
        {
            // Subtracts the local time elapsed since retrievalTime from the
            // expiry-minus-serverTime span, so server and local clocks are never compared
            // directly; e.g. expiry 10:00, serverTime 9:00, retrieved 5 minutes ago gives 55
            // minutes, and it turns negative once expired.
            return expiry - serverTime - (DateTime.Now - retrievalTime);
        }
    }
    #endregion Remaining Time (get) 
    #endregion Properties 

    #region Static Methods (1) 

    /// <summary>
    /// Gets the type of the notification.
    /// </summary>
    /// <returns>The notification type.</returns>
    /// <param name="code">Code.</param>
    public static Type GetNotificationType(string code)
    {
        #region Switch Statement
        switch (code)
        {
            case "cure":
                return Type.CurrencyReward;
            case "anno":
                return Type.Announcement;
            case "itre":
                return Type.ItemReward;
            // Any unrecognised code, including null, falls back to Announcement.
            default:
                return Type.Announcement;
        }
        #endregion Switch Statement
    }
    #endregion Static Methods 

    #region Enums (1) 

    public enum Type
    {
        Announcement,

        CurrencyReward,
        ItemReward
    }
    #endregion Enums 
}
