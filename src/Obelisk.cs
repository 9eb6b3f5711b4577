/*
 * Randomly zaps a melon that enters its trigger. On a successful roll it spawns a shock effect
 * aimed at the melon, calls the melon's Explode and ignores melons until CoolOffTime passes. A
 * failed roll starts no cooldown.
 */
using UnityEngine;

public class Obelisk : MonoBehaviour {
    public GameObject ShockPrefab;
    public Vector3 ShockOffset;
    public float ShockMoveToPlayer;
    public float CoolOffTime;
    public int ShockChance = 75;

    bool obeliskIsReady = true;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == (int)Globals.Layer.Melon && obeliskIsReady) {
            // With values 0 to 99 and <=, ShockChance 75 passes 76 of 100 rolls, and even 0 passes
            // 1 in 100.
            if (Random.Range(0, 100) <= ShockChance) {
                MelonRacer melon = other.GetComponent<MelonRacer>();
                ShockMelon(melon);
                DeactivateObelisk();
            }
        }
    }

    void ShockMelon(MelonRacer melon) {
        //Let's fire a lightening bolt prefab in the direction of the melon!
        GameObject shockObj = Instantiate(ShockPrefab, transform.position + ShockOffset, Quaternion.identity) as GameObject;
        shockObj.transform.Translate(shockObj.transform.forward * ShockMoveToPlayer);
        // Aims at a point one unit below the melon along its own up axis.
        shockObj.transform.LookAt(melon.transform.position - melon.transform.up);
        //... and blow her up
        melon.Explode();
    }

    void DeactivateObelisk() {
        obeliskIsReady = false;
        Invoke("CoolOff", CoolOffTime);
    }

    void CoolOff() {
        obeliskIsReady = true;
    }
}
