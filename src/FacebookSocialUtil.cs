/*
 * Holds shared social state and limits how often requests go to each recipient id.
 * SaveSendRequestDate stores the current local time in PlayerPrefs, under "FBR-" plus the id, as
 * the string form of DateTime.ToBinary. CanSendRequest reads that value back and compares calendar
 * dates only.
 */
using System;

public class FacebookSocialUtil
{
    public static System.Action<string, RewardChoice> OnGiftCollected;

    public static System.Action<string, RewardChoice> OnInvitationGiftCollected;
    public enum RewardChoice
    {
        GoldRep = 0,
        TimeShift = 1
    }

    private const string invitationMessage = "Invitation";
    private const string inviteObjectId = "YOUR_INVITE_OBJECT_ID";
    private const string inviteRequestType = "inv";

    private const string giftMessage = "Gift";
    private const string giftObjectId = "YOUR_GIFT_OBJECT_ID";
    private const string giftRequestType = "gft";

    private const string invitationGiftMessage = "Gift for invitation";
    private const string invitationGiftObjectId = "YOUR_INVITATION_GIFT_OBJECT_ID";
    private const string invitationGiftRequestType = "igf";

    public const int delayBetweenInvitesInDays = 30;

    private const string dataRequestType = "rt";

    public static int playerId;

    public static UnityEngine.Sprite picture;

    private const string playerPrefKeyPrefix = "FBR-";

    public static string FBID = String.Empty;

    public static string UserName
    {
        get { return String.Empty; }
    }

    public static string Locale
    {
        get { return String.Empty; }
    }

    /// <summary>
    /// Returns true when nothing is stored for the id, or when the stored day plus daysDifference
    /// is today or earlier; time of day is ignored. Example: saved on day 10 at 23:59 with
    /// daysDifference 1, it allows again from day 11 at 00:00. A true result deletes the key, so
    /// later checks stay true until the date is saved again. A stored value that is not a number
    /// makes Convert.ToInt64 throw.
    /// </summary>
    public static bool CanSendRequest(string id, int daysDifference = 1)
    {
        string key = playerPrefKeyPrefix + id;
        if (!UnityEngine.PlayerPrefs.HasKey(key))
        {
            return true;
        }
        else
        {
            long temp = Convert.ToInt64(UnityEngine.PlayerPrefs.GetString(key));
            DateTime oldDate = DateTime.FromBinary(temp);

            bool result = oldDate.Date.AddDays(daysDifference) <= DateTime.Now.Date;
            if (result)
            {
                UnityEngine.PlayerPrefs.DeleteKey(key);
            }
            return result;
        }
    }

    public static void SaveSendRequestDate(string id)
    {
        UnityEngine.PlayerPrefs.SetString(playerPrefKeyPrefix + id, DateTime.Now.ToBinary().ToString());
    }

    public static void GetAndProcessRequests(System.Action callback)
    { 
    }
}
