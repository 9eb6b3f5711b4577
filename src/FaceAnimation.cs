/*
 * Steps a sprite-sheet texture on a mesh frame by frame by moving the main texture's offset to the
 * current frame's tile. Play schedules UpdateOffset to repeat every Speed seconds. Each tick
 * advances the frame, wraps or stops at SpriteCount, can hold on a listed pause frame, plays any
 * clip tied to the new frame and then moves the texture. The component is registered with the
 * pause manager while it exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceAnimation : MonoBehaviour {

    public MeshRenderer MyMesh;
    
    public int SpriteCount;

    public int TileX;
    public int TileY;

    public float Speed;
    public bool Loop;

    private int currentFrame;

    public List<int> PauseFrames = new List<int>();
    public List<float> PauseTimes = new List<float>();

    [System.Serializable]
    public class AudioFrame
    {
        public int Frame;
        public AudioClip Audio;
    }

    public List<AudioFrame> AudioFrames = new List<AudioFrame>();
	
    void Start()
    {
        PauseManager.Instance.RegisterPauseable(this);
        currentFrame = 0;
        UpdateFrame();
    }

    void OnDestroy()
    {
        PauseManager.Instance.UnregisterPauseable(this);
    }

    public void Play()
    {
        Play(0.0f);
    }

    /// <summary>
    /// Cancelling first keeps two repeating schedules from running at once, and the restart is
    /// always from frame 0.
    /// </summary>
    public void Play(float delay){
        CancelInvoke("UpdateOffset");
        currentFrame = 0;
		InvokeRepeating ("UpdateOffset", delay, Speed);
	}

	public void Stop(){
		CancelInvoke ("UpdateOffset");
	}

    public void Reset()
    {
        currentFrame = 0;
        UpdateFrame();
        CancelInvoke("UpdateOffset");
    }

	void UpdateOffset(){
        currentFrame++;
        if (currentFrame >= SpriteCount)
        {
            currentFrame = 0;
            // A one-shot run ends back on frame 0, and UpdateFrame then shows that frame.
            if (!Loop)
            {
                Stop();
                currentFrame = 0;
            }
        }

        // The pause length comes from PauseTimes at the same index, so both lists must stay the
        // same length and in the same order. A non-looping animation that has stopped on frame 0
        // is not scheduled again.
        if (PauseFrames.Contains(currentFrame) && (Loop || currentFrame != 0))
        {
            Stop();
            float pauseTime = PauseTimes[PauseFrames.IndexOf(currentFrame)];
            InvokeRepeating("UpdateOffset", pauseTime, Speed);
        }

        foreach (AudioFrame frame in AudioFrames)
        {
            if (frame.Frame == currentFrame)
            {
                // Every entry that matches the frame plays, so duplicate entries play together.
                audio.PlayOneShot(frame.Audio, 1.0f);
            }
        }
        UpdateFrame();
	}

    void UpdateFrame()
    {
        // Tiles are read left to right, top row first. With TileX 4, TileY 2 and frame 5, the size
        // is (0.25, 0.5), the column is 1 and the row is 1, so the offset is (0.25, 0): the second
        // tile of the bottom row.
        float currentSprite = currentFrame % (TileX * TileY);
        Vector2 size = new Vector2(1.0f / TileX, 1.0f / TileY);
        float xOff = Mathf.Floor(currentSprite % TileX);
        float yOff = Mathf.Floor(currentSprite / TileX);
        Vector2 uOffset = new Vector2(xOff * size.x, 1.0f - size.y - yOff * size.y);

        MyMesh.material.SetTextureOffset("_MainTex", uOffset);
        MyMesh.material.SetTextureScale("_MainTex", size);
    }
}
