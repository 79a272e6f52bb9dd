/*
 * Deserialization target for the combined start-up data. Each field is bound by Newtonsoft.Json to
 * a JSON key named after a service and method, e.g. "User_getBalance" fills GetBalance. Keys
 * absent from the payload leave their fields at default values: null for objects and lists, 0 for
 * the int count.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Achievements.DataTransfer;
using GalsaNia.Quatatia.Modules.Booster.DataTransfer;
using GalsaNia.Quatatia.Modules.CardParts.DataTransfer;
using GalsaNia.Quatatia.Modules.Cards.DataTransfer;
using GalsaNia.Quatatia.Modules.Employees;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.StoryTasks.DataTransfer;
using GalsaNia.Quatatia.Modules.Tasks.DataTransfer;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JsonObject makes the serializer treat the class as a JSON object whose members are matched
/// through their JsonProperty names; Serializable lets Unity's serializer handle it too.
/// </summary>
[JsonObject]
[System.Serializable]
public class StartDataResponse
{
    [JsonProperty("User_getAccountSettings")] public GetAccountSettingsResponse GetAccountSettings;
    [JsonProperty("Achievements_getAchievements")] public List<VOAchievement> GetAchievements;
    [JsonProperty("User_getAnimalActions")] public GetAnimalActionsResponse GetAnimalActions;
    [JsonProperty("User_getBalance")] public Balance GetBalance;
    [JsonProperty("Booster_getBoosterCount")] public GetBoosterCountResponse GetBoosterCountResponse;
    /// <summary>
    /// Breeding slots are kept as raw JSON tokens, so their structure is not checked at
    /// deserialization and must be read by whoever consumes them.
    /// </summary>
    [JsonProperty("Breeding_getBreedingSlots")] public List<JToken> GetBreedingSlots;
    [JsonProperty("Payment_getBuyOptions")] public GetBuyOptionsResponse GetBuyOptions;
    [JsonProperty("Trade_getCardParts")] public GetCardPartsResponse GetCardParts;
    [JsonProperty("Park_getCompleteParkOfUser")] public GetCompleteParkOfUserResponse GetCompleteParkOfUser;
    [JsonProperty("Bargain_getCurrentBargain")] public VOBargain GetCurrentBargain;
    [JsonProperty("Employees_getEmployees")] public List<VOEmployee> GetEmployees;
    [JsonProperty("Employees_getEmployeeSlots")] public List<VOEmployeeSlot> GetEmployeeSlots;
    [JsonProperty("Park_getForeignParkState")] public GetForeignParkStateResponse GetForeignParkState;
    [JsonProperty("User_getLevelInfo")] public GetLevelInfoResponse GetLevelInfo;
    [JsonProperty("Shop_getLibraryCards")] public GetLibraryCardsResponse GetLibraryCards;
    [JsonProperty("User_getNotifications")] public GetNotificationsResponse GetNotifications;
    [JsonProperty("Park_getParkSimulation")] public GetParkSimulationResponse GetParkSimulation;
    [JsonProperty("User_getPaymentOnceConfig")] public VOBonusAction GetPaymentOnceConfig;
    [JsonProperty("SeasonalEvents_getSeasonalEvents")] public List<VOSeasonEvent> GetseSeasonalEvents;
    /// <summary>
    /// Statistics arrive as a flat map of name to number; JSON integers and decimals both convert
    /// to float.
    /// </summary>
    [JsonProperty("User_getStatistics")] public Dictionary<string, float> GetStatistics;
    [JsonProperty("Tasks_getStoryTasksInfo")] public GetStoryTasksInfoResponse GetStoryTasksInfo;
    [JsonProperty("Tasks_getTasks")] public GetTasksResponse GetTasks;
    [JsonProperty("User_getTutorialProgress")] public List<TutorialProgress> GetTutorialProgres;
    [JsonProperty("Shop_getUnlockCardPrice")] public VOPrice GetUnlockCardsPrice;
    /// <summary>
    /// A plain int, so a missing key reads as 0 unread messages rather than as absent.
    /// </summary>
    [JsonProperty("Friends_getUnreadMessageCount")] public int GetUnreadMeassageCount;
    /// <summary>
    /// The JSON key and the field name differ, so renaming the field does not change which key is
    /// read.
    /// </summary>
    [JsonProperty("Achievements_getUserAchievementsAndProgress")] 
    public GetUserAchievementsResponse GetUserAchievementsResponse;
    /// <summary>
    /// This key has no "get" in its method part, so it must be matched exactly as written.
    /// </summary>
    [JsonProperty("Tasks_UserTasksAndProgress")]
    public List<UserTaskAndProgress> GetUserTaskAndProgress;
}
