/*
 * Shows each best-time window only when its stat total is above zero. It checks once when enabled
 * and again 0.1 seconds after Start.
 */
using UnityEngine;

public class MainScreen : MonoBehaviour
{

	public BestTimeWindow[] TimeWindows;

    //===

    
	// Use this for initialization
	void Start () {
		Invoke ("InitRaceTimeWindows", 0.1f);
	}
	
	void OnEnable () {
		InitRaceTimeWindows();
	}

    void InitRaceTimeWindows()
    {
        foreach (BestTimeWindow win in TimeWindows)
        {
            int bestTime;
            bool hasRacedLevel;

            bestTime = Statistics.GetTotal(win.TimeStatType);
            hasRacedLevel = bestTime > 0;

            win.gameObject.SetActive(hasRacedLevel);
        }
    }
}
