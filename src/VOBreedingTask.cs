/*
 * JSON-mapped data for breeding tasks: a task with difficulty, reward cards, XP, sub-tasks and
 * expiry; sub-tasks with progress toward an amount; and the restart response carrying the new task
 * and the balance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using GalsaNia.Quatatia.Payment;

[Serializable]
[JsonObject]
public class RestartBreedingTaskResponse
{
    [JsonProperty("balance")]
    public Balance Balance { get; set; }

    [JsonProperty("data")]
    public VOBreedingTask Task { get; set; }
}


[Serializable]
[JsonObject]
public class VOBreedingSubTask
{
    [JsonProperty("amount")]
    public int Amount { get; set; }

    [JsonProperty("animal_id")]
    public int AnimalId { get; set; }

    [JsonProperty("game_object_type")]
    public string AnimalName { get; set; }

    [JsonProperty("card_id")]
    public int CardId { get; set; }

    [JsonProperty("progress")]
    public int Progress { get; set; }
}

[Serializable]
[JsonObject]
public class VOBreedingTask
{
    private float expireDeltaTime;

    /// <summary>
    /// 1-based; the views use Difficulty - 1 as an index into SpriteColors and put the value into
    /// the title key.
    /// </summary>
    [JsonProperty("difficulty")]
    public int Difficulty { get; set; }

    [JsonProperty("expire_delta_time")]
    public int ExpireDeltaTime
    {
        // Stores expiry as a point on the realtimeSinceStartup clock and returns the rounded
        // seconds left: setting 3600 at 100 s stores 3700, and reading at 400 s gives 3300. The
        // value goes negative once the task has expired.
        get => Mathf.RoundToInt(this.expireDeltaTime - Time.realtimeSinceStartup);
        set => this.expireDeltaTime = value + Time.realtimeSinceStartup;
    }

    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("receivedRewardCardId")]
    public int ReceivedRewardCardId { get; set; }

    [JsonProperty("counter")]
    public int RestartCounter { get; set; }

    /// <summary>
    /// Card names, which the reward views look up as Part cards.
    /// </summary>
    [JsonProperty("rewardCards")] 
    public List<string> Rewards { get; set; }

    [JsonProperty("reward_xp")]
    public int RewardXp { get; set; }

    [JsonProperty("subTasks")]
    public List<VOBreedingSubTask> SubTasks { get; set; }

    [JsonProperty("success")]
    public bool Success { get; set; }

    /// <summary>
    /// Null when unset; ChangeRewardNotification treats null as card id 0.
    /// </summary>
    [JsonProperty("success_card_id")]
    public int? SuccessCardId { get; set; }
}
