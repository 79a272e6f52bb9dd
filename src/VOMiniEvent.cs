/*
 * Mini event data from the server. Name matches one of the type constants. The start and end times
 * are held as seconds relative to now: the setters add Time.realtimeSinceStartup to store an
 * absolute time, and the getters subtract it, so the values count down. For example, setting
 * StartDeltaTime to 60 at realtime 100 stores 160; reading at 130 gives 30, and reading at 170
 * gives -10.
 */
using UnityEngine;

public class VOMiniEvent
{
    public const string EventTypeBoosterAmount = "booster_multiply_amount";

    public const string EventTypeBoosterQuality = "booster_set_quality";

    public const string EventTypeBoosterloyaltyQuality = "booster_set_loyalty_quality";

    public const string EventTypeBreedingAmount = "breeding_set_birth_amount";

    public const string EventTypeEnclosureObjectRefill = "enclosure_object_set_refill_factor";

    public const string EventTypeEnclosureXp = "enclosure_set_animal_xp_factor";

    public const string EventTypeBreedingFailedXp = "breeding_set_failed_breeding_xp_factor";

    private float endDeltaTime;

    public int Id { get; set; }

    public string Name { get; set; }

    public string Group { get; set; }

    private float startDeltaTime;

    public float StartDeltaTime
    {
        get { return startDeltaTime - Time.realtimeSinceStartup; }
        set { startDeltaTime = value + Time.realtimeSinceStartup; }
    }

    public float EndDeltaTime
    {
        get { return endDeltaTime - Time.realtimeSinceStartup; }
        set { endDeltaTime = value + Time.realtimeSinceStartup; }
    }

    public float Value { get; set; }

    public float Value2 { get; set; }

    public bool IsActive()
    {
        // An event is active once its start has passed (start below 0) and its end has not (end
        // above 0).
        return StartDeltaTime < 0 && EndDeltaTime > 0;
    }
}
