/*
 * Per-scene controller that publishes itself as Level.Current and its level id to Globals, builds
 * a shuffled powerup order that repeats, and counts Waypoint objects into a static. It saves
 * player data on scene load, quit and pause. Its static PlaySound helpers play clips through the
 * AudioSource on the AudioListener's object, which is cached until the Level is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Level : MonoBehaviour {

    public Globals.Level CurrentLevel;
	public BotDifficulty BotDifficulty;
    public PoolType[] Powerups;
    public PoolType DebugPowerup;
    public bool UseDebugPowerup;
    public static int NumOfWaypoints;
    private Queue<PoolType> nextPowerups = new Queue<PoolType>();
    private System.Random random;

    public static Level Current = null;
    private static AudioListener myAudioListener = null;

    void Awake() {
        Current = this;
        Globals.CurrentLevel = CurrentLevel;
        random = new System.Random();
        // Each Powerups entry is queued once in random order by picking and removing a random
        // remaining index; for example A, B, C may come out as B, A, C.
        List<PoolType> remainingPowerups = new List<PoolType>(Powerups);
        while (remainingPowerups.Count > 0) {
            int idx = random.Next(0, remainingPowerups.Count);
            nextPowerups.Enqueue(remainingPowerups[idx]);
            remainingPowerups.RemoveAt(idx);
        }

        Waypoint[] waypoints = GameObject.FindObjectsOfType<Waypoint>();
        NumOfWaypoints = waypoints.Length;
    }

    void Start() {
        if (ServerMessenger.Instance) {
            ServerMessenger.Instance.LogLevelLoaded();
        }
    }

    void OnDisable() {
        // Clears the cached listener so the next scene looks its own listener up again.
        myAudioListener = null;
    }

    void OnLevelWasLoaded(int level) {
        PlayerData.SaveAllData();
    }

    void OnApplicationQuit() {
        Debug.Log("SaveData OnApplicationQuit");
        PlayerData.SaveAllData();
    }

    void OnApplicationPause(bool pauseStatus) {
        Debug.Log("SaveData OnApplicationPause");
        // pauseStatus is not checked, so data is saved on both pause and resume.
        PlayerData.SaveAllData();
    }

    public PoolType GetNextPowerupType() {
        if (UseDebugPowerup) {
            return DebugPowerup;
        }
        // Dequeue and re-enqueue cycle the shuffled order endlessly; an empty Powerups array makes
        // Dequeue throw InvalidOperationException.
        PoolType type = nextPowerups.Dequeue();
        nextPowerups.Enqueue(type);
        return type;
    }

    public static void PlaySound(AudioClip clip) {
        PlaySound(clip, 1);
    }

    public static void PlaySound(AudioClip clip, float volume) {
        if (myAudioListener == null) {
            myAudioListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
        }
        AudioSource audio = myAudioListener.audio;
        audio.PlayOneShot(clip, volume);
    }
}
