/*
 * Animates a pig that alternates between grazing and walking around a pivot given in local space.
 * It grunts on a fixed interval and squeals when MelonCollision is called. Update drives both
 * timers from Time.time, and the scene-view gizmo draws the pivot and the circle it walks.
 */
using UnityEngine;

public class Pig : MonoBehaviour {
    public bool Wander;
    public Vector3 Center;
    public float WalkSpeed, StartDelay, GrazeTime, WalkTime, GruntTime;
    public bool Reverse = false;
    public AudioClip[] Grunts;
    public AudioClip Squeal;

    private enum State { Walking, Grazing }

    private float nextActionTime = 0;
    private float nextGruntTime = 0;
    private State currentState = State.Grazing;
    private int nextGruntSoundIdx = 0;

    void Start() {
        PauseManager.Instance.RegisterPauseable(this);
        // Starts in Grazing, so the first switch after StartDelay begins a walk.
        nextActionTime = Time.time + StartDelay;
        nextGruntTime = Time.time + GruntTime;
        animation["graze"].speed = 1.5f;
        animation["walk"].speed = 1.2f;
    }

    void Update() {
        if (Wander) {
            if (nextActionTime < Time.time) {
                if (currentState == State.Grazing) {
                    currentState = State.Walking;
                    animation.CrossFade("walk");
                    nextActionTime = Time.time + WalkTime;
                }
                else if (currentState == State.Walking) {
                    currentState = State.Grazing;
                    animation.CrossFade("graze");
                    nextActionTime = Time.time + GrazeTime;
                }
            }
            else if (currentState == State.Walking) {
                int bckwrds = Reverse ? 1 : -1;
                // Rotating about the pivot leaves its local offset unchanged, so the pig circles
                // it; Reverse picks the direction.
                transform.RotateAround(transform.TransformPoint(Center), Vector3.up, WalkSpeed * Time.deltaTime * bckwrds);
            }
        }
        if (nextGruntTime < Time.time) {
            // The index advances before playing, so with several clips the first grunt is
            // Grunts[1], wrapping to 0 at the end.
            nextGruntSoundIdx++;
            if (nextGruntSoundIdx == Grunts.Length) {
                nextGruntSoundIdx = 0;
            }
            audio.PlayOneShot(Grunts[nextGruntSoundIdx], 1);
            nextGruntTime = Time.time + GruntTime;
        }
    }

    void MelonCollision(MelonRacer melon) {
        // A squeal starts only when the source is not already playing.
        if (!audio.isPlaying) {
            audio.clip = Squeal;
            audio.Play();
        }
    }

    void OnDrawGizmos() {
        if (Wander) {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(transform.TransformPoint(Center), 0.5f);
            Gizmos.DrawWireSphere(transform.TransformPoint(Center), Vector3.Distance(transform.position, transform.TransformPoint(Center)));
        }
    }
}
