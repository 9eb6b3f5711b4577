/*
 * Carousel for choosing the player's melon. Next and previous presses step a wrapping index and
 * write the choice to Globals.PlayerMelon straight away. They then start a coroutine that rolls
 * the new melon in from one side while the old one rolls out the other. During the roll the lock
 * state, unlock label and choose button are set for the incoming melon. Once it settles, only that
 * melon's stat panel is shown, with star ratings. The animating flag rejects further presses until
 * the roll ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MelonSelectCarousel : MonoBehaviour {
	/// <summary>
	/// Length in seconds of the face morph and of the stat panel fade, scale and move tweens.
	/// </summary>
	private const float melonStatAnimDuration = 0.2f;
	
	public Globals.Melon[] MelonTypes;
	public GameObject[] Melons;
	public GameObject[] MelonStats;
	
	public Vector3 originalMelonPos;
	public Vector3 originalMelonRot;
    public AudioClip rollSound;

	public UILabel UnlockRequirementLabel;
	public GameObject ChooseMelonButton;

	public AudioClip SwitchButtonSound;
	
	/// <summary>
	/// Index into Melons, MelonStats and MelonTypes, so the three arrays must line up entry by
	/// entry.
	/// </summary>
	private int currentMelonIdx;
	
	private bool animating = false;
	
	//===
	
	public void OnEnable () {
		// Puts every melon and stat panel back into its hidden, centred state. It also finds the
		// index of the melon whose name matches the current Globals.PlayerMelon.
		for (int i = 0; i < Melons.Length; i++) {
			Melons[i].SetActive(false);
			Melons[i].transform.position = originalMelonPos;
			Melons[i].transform.rotation = Quaternion.Euler(originalMelonRot);
			Melons[i].GetComponent<FaceMorph>().Reset();
			
			MelonStats[i].SetActive(false);
			
			// Matching needs each melon object to be named "Melon_" plus the enum member name, for
			// example "Melon_Gary". If no name matches, currentMelonIdx keeps its previous value.
			if (Melons[i].name == "Melon_" + Enum.GetName(typeof(Globals.Melon), Globals.PlayerMelon)) {
				currentMelonIdx = i;
			}
		}
		
		// On enable there is no outgoing melon, so null is passed, and direction -1 brings the
		// current melon in from x = -3.
		StartCoroutine("RollMelons", new ArrayList{null,Melons[currentMelonIdx],-1});
	}
	
	/// <summary>
	/// The arguments arrive packed in an ArrayList as previous melon, next melon and direction.
	/// Direction is +1 for next and -1 for previous.
	/// </summary>
	private IEnumerator RollMelons(ArrayList vars) {
		GameObject prevMelon = vars[0] as GameObject;
		GameObject nextMelon = vars[1] as GameObject;
		int direction = (int)vars[2];

		animating = true;
		DisableMelonStats();

		MelonLockPrep(nextMelon);

		nextMelon.SetActive(true);
        nextMelon.audio.PlayOneShot(rollSound, 1.0f);
		
		Vector3 temp = nextMelon.transform.position;
		// With direction 1 the incoming melon starts at x = 3 and the outgoing one heads for x =
		// -3. With direction -1 both sides are swapped.
		temp.x = 3 * direction;
		nextMelon.transform.position = temp;
		
		temp = nextMelon.transform.rotation.eulerAngles;
		temp.z = -180 * direction;
		nextMelon.transform.rotation = Quaternion.Euler(temp);
		
		Vector3 offScreenPos = Vector3.zero;
		Vector3 offScreenRotEuler = Vector3.zero;
		Quaternion offScreenRot = Quaternion.identity;
		if (prevMelon != null) {
			offScreenPos = prevMelon.transform.position;
			offScreenPos.x =  3 * -direction;
			offScreenRotEuler = prevMelon.transform.rotation.eulerAngles;
			offScreenRotEuler.z =  180 * direction;
			offScreenRot = Quaternion.Euler(offScreenRotEuler);
		}

		while (true) {
			// Each frame the melon moves a fraction of the remaining gap, Time.deltaTime * 5. The
			// approach slows down and only ends through the 0.02 distance check below.
			nextMelon.transform.position = Vector3.Lerp(nextMelon.transform.position, originalMelonPos, Time.deltaTime * 5f);
			nextMelon.transform.rotation = Quaternion.Slerp(nextMelon.transform.rotation, Quaternion.Euler(originalMelonRot), Time.deltaTime * 7f);
			
			if (prevMelon != null) {
				prevMelon.transform.position = Vector3.Lerp(prevMelon.transform.position, offScreenPos, Time.deltaTime * 3f);
				prevMelon.transform.rotation = Quaternion.Slerp(prevMelon.transform.rotation, offScreenRot, Time.deltaTime * 3f);
			}

			// Only the incoming melon's position ends the loop, so the outgoing melon may not have
			// reached its off-screen target yet.
			if (Vector3.Distance(nextMelon.transform.position, originalMelonPos) < 0.02f) {
				break;
			}
			
			yield return new WaitForSeconds(0.0000000001f);
		}

        nextMelon.audio.Stop();
		nextMelon.GetComponent<FaceMorph>().Play(melonStatAnimDuration);

		// The slerp may not have finished when the position check ends the loop, so the rotation
		// is snapped to the rest angle.
		nextMelon.transform.rotation = Quaternion.Euler(originalMelonRot);
		
		// The outgoing melon is reset, hidden and re-rotated here so it is ready to roll in again
		// later.
		if (prevMelon != null) {
			prevMelon.GetComponent<FaceMorph>().Reset();
			prevMelon.SetActive(false);
			prevMelon.transform.rotation = Quaternion.Euler(originalMelonRot);
		}
		
		RefreshMelonStats();
		
		animating = false;
	}

	/// <summary>
	/// Only the melons named Melonie, Gary and Spike can be locked. Any other melon stays unlocked,
	/// and its numRemain stays 0. A locked melon shows the "Locked" sticker and the spoon count
	/// label and hides the choose button.
	/// </summary>
	private void MelonLockPrep(GameObject melon) {
		bool unlocked = true;
		int spoonsCollected = Statistics.GetCombined(StatType.GoldenSpoonsCollected);
		int numRemain = 0;

		if (melon.name == "Melon_Melonie") {
			unlocked = Achievements.HasEarned(Achievement.UnlockMelonie);
			// The remaining count is the achievement's RequiredAmount minus the Golden Spoons
			// collected across all stats. For example, a requirement of 50 with 35 collected shows
			// 15.
			numRemain = Achievement.UnlockMelonie.RequiredAmount - spoonsCollected;
		}
		else if (melon.name == "Melon_Gary") {
			unlocked = Achievements.HasEarned(Achievement.UnlockGary);
			numRemain = Achievement.UnlockGary.RequiredAmount - spoonsCollected;
		}
		else if (melon.name == "Melon_Spike") {
			unlocked = Achievements.HasEarned(Achievement.UnlockSpike);
			numRemain = Achievement.UnlockSpike.RequiredAmount - spoonsCollected;
		}

        GameObject statTab = GetMelonStat(melon);
        GameObject lockedSticker = statTab.transform.FindChild("Locked").gameObject;

        lockedSticker.SetActive(!unlocked);
		this.UnlockRequirementLabel.gameObject.SetActive(!unlocked);
		this.UnlockRequirementLabel.text = "Collect " + numRemain + " more Golden Spoons";
		this.ChooseMelonButton.SetActive(unlocked);
        
    }

    /// <summary>
    /// Maps a melon to its stat panel by name, for example "Melon_Gary" to "MelonOption_Gary".
    /// Returns null when no panel has that name.
    /// </summary>
    private GameObject GetMelonStat(GameObject melon)
    {
        string melonStatName = melon.name.Replace("Melon_", "MelonOption_");
        foreach (GameObject stat in MelonStats)
        {
            if (stat.name == melonStatName)
            {
                return stat;
            }
        }
        return null;
    }

	private void DisableMelonStats () {
		for (int i = 0; i < MelonStats.Length; i++) {
			MelonStats[i].SetActive(false);
		}
	}

	/// <summary>
	/// Activates only the panel at currentMelonIdx and hides the others. The shown panel fades from
	/// alpha 0, grows from 0.1 scale and moves from (-20,-20,0), then gets star sprites from the
	/// melon's attributes.
	/// </summary>
	private void RefreshMelonStats () {
		for (int i = 0; i < MelonStats.Length; i++) {
			if (i == currentMelonIdx) {
				MelonStats[i].SetActive(true);
				
				foreach (Transform child in MelonStats[i].transform) {
					
					TweenAlpha.Begin (MelonStats[i], 0.0f, 0.0f);
					TweenAlpha.Begin(MelonStats[i], melonStatAnimDuration, 1);
					
					TweenScale.Begin(MelonStats[i], 0.0f, Vector3.one * 0.1f);
					TweenScale.Begin(MelonStats[i], melonStatAnimDuration, Vector3.one);
					
					TweenPosition.Begin(MelonStats[i], 0.0f, new Vector3(-20, -20, 0) );
					TweenPosition.Begin(MelonStats[i], melonStatAnimDuration, Vector3.one);
				
					MelonAttributes attribs = MelonAttributes.GetForMelon(MelonTypes[i]);
					
					// Each attribute is drawn as three stars in half-star steps. For example,
					// Speed 3 gives full, half, none: for j=0, 3 >= 2 gives full; for j=1, 3 == 3
					// gives half; for j=2 neither test holds.
					for (int j = 0; j < 3; j++) {
						string sprite = "star_none";
						if (attribs.Speed == j*2+1) {
							sprite = "star_half";
						}
						if (attribs.Speed >= j*2+2) {
							sprite = "star_full";
						}
						MelonStats[i].transform.FindChild("Attribute_SPD_Star" + (j+1)).GetComponent<UISprite>().spriteName = sprite;
					}
					
					for (int j = 0; j < 3; j++) {
						string sprite = "star_none";
						if (attribs.Acceleration == j*2+1) {
							sprite = "star_half";
						}
						if (attribs.Acceleration >= j*2+2) {
							sprite = "star_full";
						}
						MelonStats[i].transform.FindChild("Attribute_ACC_Star" + (j+1)).GetComponent<UISprite>().spriteName = sprite;
					}
					
					for (int j = 0; j < 3; j++) {
						string sprite = "star_none";
						if (attribs.Turn == j*2+1) {
							sprite = "star_half";
						}
						if (attribs.Turn >= j*2+2) {
							sprite = "star_full";
						}
						MelonStats[i].transform.FindChild("Attribute_TRN_Star" + (j+1)).GetComponent<UISprite>().spriteName = sprite;
					}
				}
			}
			else {
				MelonStats[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Presses during a roll are ignored, so the index and the shown melon cannot get out of step.
	/// </summary>
	private void NextButtonPressed () {
		if (animating) {
			return;
		}
		
		GameObject prevMelon = Melons[currentMelonIdx];
		IncreaseMelonIdx();
		
		StartCoroutine("RollMelons", new ArrayList{prevMelon,Melons[currentMelonIdx], 1});
	}
	
	private void PrevButtonPressed () {
		if (animating) {
			return;
		}
		
		GameObject prevMelon = Melons[currentMelonIdx];
		DecreaseMelonIdx();
		
		StartCoroutine("RollMelons", new ArrayList{prevMelon,Melons[currentMelonIdx], -1});
	}
	
	/// <summary>
	/// Wraps from the last index back to 0. The bound uses MelonTypes.Length, so Melons must be at
	/// least as long.
	/// </summary>
	private void IncreaseMelonIdx () {
		currentMelonIdx++;
		if (currentMelonIdx > MelonTypes.Length-1) {
			currentMelonIdx = 0;
		}
		ProcessMelonIdx();
		
		this.audio.PlayOneShot(SwitchButtonSound, 1.0f);
	}
	
	private void DecreaseMelonIdx () {
		currentMelonIdx--;
		if (currentMelonIdx < 0) {
			currentMelonIdx = MelonTypes.Length-1;
		}
		ProcessMelonIdx();
		
		this.audio.PlayOneShot(SwitchButtonSound, 1.0f);
	}
	
	/// <summary>
	/// Browsing alone changes the selected melon, because the global is written on every step, not
	/// only when a choice is confirmed.
	/// </summary>
	private void ProcessMelonIdx () {
		Globals.PlayerMelon = MelonTypes[currentMelonIdx];
	}
}
