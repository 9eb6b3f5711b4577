/*
 * Sets Milliseconds for one racer. A finished racer gets its recorded finish time, and any other
 * racer gets the time since race start, rounded, for example 12.3456 seconds giving 12346.
 */
using UnityEngine;

public class PlayerRaceTime : RaceTime
{
    public MelonRacer Melon;

    public override void ChangeTime()
    {
        if (Melon != null)
        {
            if (RaceManager.Instance.FinishedRaceTimes.ContainsKey(Melon))
            {
                this.Milliseconds = RaceManager.Instance.FinishedRaceTimes[Melon];
            }
            else
            {
                this.Milliseconds = Mathf.RoundToInt((Time.time - RaceManager.Instance.RaceStartTime) * 1000);
            }
        }
    }
}
