/*
 * Drops a two-part bridge when a melon enters its trigger and raises it again on timers.
 * OnTriggerEnter starts a cooldown on each melon entry while the bridge is ready, then rolls
 * against DropChance. DropBridge tweens both parts apart with a bounce, puts them on the obstacle
 * layer halfway through the drop and schedules RaiseBridge after DownTime. RaiseBridge reverses
 * the same offsets linearly, restores the ground layer early in the raise and ends the loop sound
 * with a click. All timing uses Invoke by method name, so renaming those methods silently breaks
 * the schedule.
 */
using UnityEngine;
using System.Collections;

public class DrawBridge : MonoBehaviour {
    public GameObject PartA, PartB;
    public int DropChance = 50;
    public float DownTime, CoolOffTime, DropSpeed, RaiseSpeed, RotateX, MoveZ, MoveY;
    public AudioSource audioSource;
    public AudioClip dropSound;
    public AudioClip upClickSound;
    public AudioClip raiseLoopSound;

    /// <summary>
    /// Cleared by DeactivateBridge and set again by CoolOff, so further melons are ignored for
    /// CoolOffTime.
    /// </summary>
    bool bridgeIsReady = true;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == (int)Globals.Layer.Melon && bridgeIsReady) {
            // The cooldown starts before the roll, so a melon that fails to drop the bridge still
            // blocks it for CoolOffTime.
            DeactivateBridge();
            //Lets make the bridge randomly drop based on DropChance.
            if (Random.Range(0, 100) < DropChance)
            {
                // Random.Range(0, 100) returns an int from 0 to 99, so DropChance 50 drops on 50
                // of 100 values, 0 never drops and 100 always does.
                DropBridge();
            }
        }
    }

    void DropBridge() {
        audioSource.PlayOneShot(dropSound, 1);

        Hashtable easeType = new Hashtable(); 
        easeType.Add("ease", LeanTweenType.easeOutBounce);

        // Targets are computed from each part's current pose: PartA tilts by -RotateX and moves
        // -MoveZ, PartB mirrors it, and both rise by MoveY.
        LeanTween.rotateLocal(PartA, PartA.transform.rotation.eulerAngles - new Vector3(RotateX, 0, 0), DropSpeed, easeType);
        LeanTween.moveY(     PartA, PartA.transform.position .y                                        + MoveY,            DropSpeed, easeType);
        LeanTween.moveZ(     PartA, PartA.transform.position .z                                        - MoveZ,            DropSpeed, easeType);

        LeanTween.rotateLocal(PartB, PartB.transform.rotation.eulerAngles + new Vector3(RotateX, 0, 0), DropSpeed, easeType);
        LeanTween.moveY(     PartB, PartB.transform.position .y                                        + MoveY,            DropSpeed, easeType);
        LeanTween.moveZ(     PartB, PartB.transform.position .z                                        + MoveZ,            DropSpeed, easeType);

        // Both delays count from the start of the drop; with DropSpeed 1 the parts become
        // obstacles at 0.5 s.
        Invoke("MakeObstacle",  DropSpeed / 2);
        Invoke("RaiseBridge",   DownTime     );
    }

    void RaiseBridge() {
        // The loop is assigned to clip rather than sent to PlayOneShot so that PlayUpClick can end
        // it with Stop.
        audioSource.clip = raiseLoopSound;
        audioSource.Play();
        Hashtable easeType = new Hashtable();
        easeType.Add("ease", LeanTweenType.linear);

        // Applies the exact inverse of the DropBridge offsets, starting from the pose the parts
        // have now.
        LeanTween.rotateLocal(PartA, PartA.transform.rotation.eulerAngles + new Vector3(RotateX, 0, 0), RaiseSpeed, easeType);
        LeanTween.moveY(     PartA, PartA.transform.position .y           -     MoveY,       RaiseSpeed, easeType);
        LeanTween.moveZ(     PartA, PartA.transform.position .z           +     MoveZ,       RaiseSpeed, easeType);

        LeanTween.rotateLocal(PartB, PartB.transform.rotation.eulerAngles -         new  Vector3(RotateX, 0, 0), RaiseSpeed, easeType);
        LeanTween.moveY(     PartB, PartB.transform.position .y           -     MoveY,       RaiseSpeed, easeType);
        LeanTween.moveZ(     PartB, PartB.transform.position .z           -     MoveZ,       RaiseSpeed, easeType);

        // With RaiseSpeed 2 the parts become ground at 0.5 s and the click plays at 1.8 s.
        Invoke("MakeGround",        RaiseSpeed / 4         );
        Invoke("PlayUpClick",       RaiseSpeed - 0.2f         );
    }
    void PlayUpClick() {
        audioSource.Stop();
        audioSource.PlayOneShot(upClickSound, 1);
    }

    void DeactivateBridge() {
        bridgeIsReady = false;
        Invoke("CoolOff", CoolOffTime);
    }

    void CoolOff() {
        bridgeIsReady = true;
    }

    void MakeObstacle() {
        PartA.layer = (int)Globals.Layer.Obstacle;
        PartB.layer = (int)Globals.Layer.Obstacle;
    }
    void MakeGround() {
        PartA.layer = (int)Globals.Layer.Ground;
        PartB.layer = (int)Globals.Layer.Ground;
    }
}
