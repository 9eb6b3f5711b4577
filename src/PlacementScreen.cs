/*
 * Shows the player's finishing place when enabled: the place sprite, a win or no-win sound after
 * 0.4 seconds, and the continue button after 1.5 seconds. First place also shows a highlight, and
 * its place sprite moves to x = 20. Disabling hides these objects and zeroes their scales.
 */
using UnityEngine;

public class PlacementScreen : MonoBehaviour {

	public GameObject Place;
	public GameObject ContinueButton;
    public GameObject Highlight;
    public AudioClip RaceWinClip;
    public AudioClip RaceNoWinClip;

    public string[] PlaceSpriteNames;

	void OnEnable () {
		Invoke("EnableContinueButton", 1.5f);

		Place.SetActive(true);
		GUIUtils.ResetTweens(Place);

        int finishedPlace = RaceManager.Instance.PlayerRacer.FinishedPlace;

		// FinishedPlace indexes PlaceSpriteNames from 0, where 0 is first place.
		Place.GetComponent<UISprite>().spriteName = PlaceSpriteNames[finishedPlace];

        if(finishedPlace == 0) {
            Invoke("PlayWinSound", 0.4f); 

			Place.GetComponent<TweenPosition>().to  = new Vector3(20, 0, 0);
			Highlight.SetActive(true);
			GUIUtils.ResetTweens(Highlight);
        } else {
            Invoke("PlayNoWinSound", 0.4f); 
			Place.GetComponent<TweenPosition>().to  = new Vector3(0, 0, 0);
        }
	}

	/// <summary>
	/// The Place and Highlight scales are set to zero here, and EnableContinueButton is what shows
	/// the button again.
	/// </summary>
	void OnDisable () {
		ContinueButton.SetActive(false);

		Place.SetActive(false);
		Place.transform.localScale = Vector3.zero;

        Highlight.SetActive(false);
        Highlight.transform.localScale = Vector3.zero;
	}

	void EnableContinueButton () {
		ContinueButton.SetActive(true);
		GUIUtils.ResetTweens(ContinueButton);
	}

    void PlayWinSound()
    {
        Level.PlaySound(RaceWinClip);
    }

    void PlayNoWinSound()
    {
        Level.PlaySound(RaceNoWinClip);
    }
}
