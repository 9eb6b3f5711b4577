/*
 * Tells any MelonRacer entering this trigger to switch its rolling sound to NewSoundIndex.
 */
using UnityEngine;

public class RollSoundChange : MonoBehaviour {
    public int NewSoundIndex = 0;
    void OnTriggerEnter(Collider other) {
        MelonRacer racer = other.GetComponent<MelonRacer>();
        if(racer != null)
        {
            racer.ChangeRollingSound(NewSoundIndex);
        }
    }
}
