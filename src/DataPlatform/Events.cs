using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DataPlatform
{
    public class Events
    {
        [Conditional("UNITY_XBOXONE")]
        public static void SendAchievementUpdate()
        {
            #if UNITY_XBOXONE
                XB1EventsInterop.SendAchievementUpdate();
            #endif
        }
        [Conditional("UNITY_XBOXONE")]
        public static void SendBonusEventProgress(string UserId, ref System.Guid PlayerSessionId, string TrackID, string BonusEventId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendCarLevelUpdate(string UserId, ref System.Guid PlayerSessionId, string VehicleID, string CarLevel) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendCarUnlocked(string UserId, ref System.Guid PlayerSessionId, string VehicleID) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendGameProgress(string UserId, ref System.Guid PlayerSessionId, float CompletionPercent) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendMediaUsage(string AppSessionId, string AppSessionStartDateTime, uint UserIdType, string UserId, string SubscriptionTierType, string SubscriptionTier, string MediaType, string ProviderId, string ProviderMediaId, string ProviderMediaInstanceId, ref System.Guid BingId, ulong MediaLengthMs, uint MediaControlAction, float PlaybackSpeed, ulong MediaPositionMs, ulong PlaybackDurationMs, string AcquisitionType, string AcquisitionContext, string AcquisitionContextType, string AcquisitionContextId, int PlaybackIsStream, int PlaybackIsTethered, string MarketplaceLocation, string ContentLocale, float TimeZoneOffset, uint ScreenState) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendMultiplayerRoundEnd(string UserId, ref System.Guid RoundId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int MatchTypeId, int DifficultyLevelId, float TimeInSeconds, int ExitStatusId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendMultiplayerRoundStart(string UserId, ref System.Guid RoundId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int MatchTypeId, int DifficultyLevelId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendObjectiveEnd(string UserId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ObjectiveId, int ExitStatusId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendObjectiveStart(string UserId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ObjectiveId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendOnMultiplayerRaceEnd(string UserId, ref System.Guid PlayerSessionId, bool Win, bool Loss) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendOnRaceEnd(string UserId, ref System.Guid PlayerSessionId, string TrackID, ulong Scores, ulong DriftTimeInSeconds, uint Laps, uint HorsePower, bool Completed, string VehicleId, int Stars, float LongetsDriftTime, float DistanceTraveled) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPageAction(string UserId, ref System.Guid PlayerSessionId, int ActionTypeId, int ActionInputMethodId, string Page, string TemplateId, string DestinationPage, string Content) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPageView(string UserId, ref System.Guid PlayerSessionId, string Page, string RefererPage, int PageTypeId, string PageTags, string TemplateId, string Content) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerProgress(string UserId, ref System.Guid PlayerSessionId, int PlayerReputation) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionEnd(string UserId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ExitStatusId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionPause(string UserId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionResume(string UserId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionStart(string UserId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendRaceStart() { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendSectionEnd(string UserId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ExitStatusId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendSectionStart(string UserId, int SectionId, ref System.Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendSetHelpContext(string UserId, ref System.Guid PlayerSessionId, string HelpTopic) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendSezonUnlocked(string UserId, ref System.Guid PlayerSessionId, string SezonID, bool Unlocked) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendStarsProgressOnTrack(string UserId, ref System.Guid PlayerSessionId, string TrackId) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendStartRace(string UserId, ref System.Guid PlayerSessionId, string VehicleID, string TrackID) { }
        [Conditional("UNITY_XBOXONE")]
        public static void SendViewOffer(string UserId, ref System.Guid PlayerSessionId, ref System.Guid OfferGuid, ref System.Guid ProductGuid) { }
    }
}
