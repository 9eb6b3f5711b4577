/*
 * Plays a short scripted face animation for one character, chosen by sequence, while the object's
 * audio plays. It tweens blend-shape weights, texture offsets and a local position over time. Play
 * waits the given delay, and then StartAnimate starts the Animate coroutine. Its timed steps pass
 * the names of the update methods below to LeanTween, and each of those methods writes one value
 * to one renderer or morpher. Reset stops all of this and puts each character's values back to
 * rest. The component is registered with the pause manager while it exists.
 */
using UnityEngine;
using System.Collections;

public class FaceMorph : MonoBehaviour {

    [System.Serializable]
    public class DebugOptions
    {
        public bool PlayOnStart;
    }

    /// <summary>
    /// Selects which branch of Animate and Reset runs; a value matching none of the four characters
    /// still plays the audio and toggles morpher but moves nothing.
    /// </summary>
    public Globals.Melon sequence;

    /// <summary>
    /// Shared morpher whose shape weights 0, 1 and 2 are driven by updateValue0, updateValue1 and
    /// updateValue2; it is enabled only while Animate runs.
    /// </summary>
    public PolyMorpher morpher;
    public MeshRenderer melonieBlinkingEye;
    public PolyMorpher melonieMouth;
    public PolyMorpher melonieLips;
    public MeshRenderer garyEyeLids;
    public PolyMorpher garyMouth;
    public PolyMorpher garyDrool;

    public DebugOptions debug;

    void Start()
    {
        PauseManager.Instance.RegisterPauseable(this);
        // for testing in inspector
        if (debug.PlayOnStart)
        {
            Play(1f);
        }
    }

    void OnDestroy()
    {
        PauseManager.Instance.UnregisterPauseable(this);
    }

    public void Play()
    {
        Play(0f);
    }

    public void Play(float delay)
    {
        // Invoke can be cancelled by name, which Reset uses to drop a start that is still waiting.
        Invoke("StartAnimate", delay);
    }

    void StartAnimate()
    {
        // Unity cannot start a coroutine on an inactive object, so a start that comes due while
        // the object is hidden is skipped, not queued.
        if (gameObject.activeInHierarchy)
        {
            // Started by its string name because StopCoroutine with the name, as Reset uses it,
            // only stops coroutines started that way.
            StartCoroutine("Animate");
        }
    }

    IEnumerator Animate()
    {
        audio.Play();
        morpher.enabled = true;
        if (sequence == Globals.Melon.Oscar)
        {
            // Each LeanTween.value call tweens a float from the first number to the second over
            // the last number of seconds, passing every step to the named method on this object.
            LeanTween.value(gameObject, "updateValue2", 0.2f, 1f, 0.20f);
            // The rise takes 0.2 seconds, so the wait holds weight 2 at 1 for another 0.6 seconds
            // before it falls back to its 0.2 rest value.
            yield return new WaitForSeconds(0.8f);
            LeanTween.value(gameObject, "updateValue2", 1f, 0.20f, 0.25f);
            yield return new WaitForSeconds(0.25f);
        }
        else if (sequence == Globals.Melon.Spike)
        {
            LeanTween.value(gameObject, "updateValue1", 0.0f, 0.8f, 0.7f);
            // The 0.7 second rise is followed by a 1.1 second hold before the alternating weight 0
            // and weight 1 tweens begin.
            yield return new WaitForSeconds(1.8f);

            LeanTween.value(gameObject, "updateValue0", 0.5f, 0.1f, 0.3f);
            LeanTween.value(gameObject, "updateValue1", 0.8f, 0.1f, 0.3f);
            yield return new WaitForSeconds(0.3f);

            LeanTween.value(gameObject, "updateValue0", 0.1f, 0.6f, 0.17f);
            LeanTween.value(gameObject, "updateValue1", 0.1f, 0.6f, 0.17f);
            yield return new WaitForSeconds(0.2f);

            LeanTween.value(gameObject, "updateValue0", 0.6f, 0.1f, 0.17f);
            LeanTween.value(gameObject, "updateValue1", 0.6f, 0.1f, 0.17f);
            yield return new WaitForSeconds(0.16f);

            LeanTween.value(gameObject, "updateValue0", 0.1f, 0.6f, 0.17f);
            LeanTween.value(gameObject, "updateValue1", 0.1f, 0.6f, 0.17f);
            yield return new WaitForSeconds(0.16f);

            LeanTween.value(gameObject, "updateValue0", 0.6f, 0.1f, 0.17f);
            LeanTween.value(gameObject, "updateValue1", 0.6f, 0.0f, 0.17f);
            yield return new WaitForSeconds(0.16f);

            // Ends with weight 0 at 0.5 and weight 1 at 0, the rest values Reset sets for this
            // character.
            LeanTween.value(gameObject, "updateValue0", 0.1f, 0.5f, 0.17f);
            yield return new WaitForSeconds(0.16f);
        }
        else if (sequence == Globals.Melon.Melonie)
        {
            // The mouth and lips morphers are enabled only for this sequence and are disabled
            // again at its end.
            melonieMouth.enabled = true;
            melonieLips.enabled = true;
            LeanTween.value(gameObject, "updateMelonieBlink", 0f, 0.32f, 0.15f);
            LeanTween.value(gameObject, "updateValue0", 0f, 1f, 0.15f);
            yield return new WaitForSeconds(0.3f);

            LeanTween.value(gameObject, "updateMelonieBlink", 0.32f, 0f, 0.2f);
            LeanTween.value(gameObject, "updateValue0", 1f, 0f, 0.2f);
            yield return new WaitForSeconds(0.1f);

            LeanTween.value(gameObject, "updateValue1", 0f, 1f, 0.3f);
            yield return new WaitForSeconds(0.5f);

            LeanTween.value(gameObject, "updateMelonieMouthClose", 0f, 1f, 0.1f);
            LeanTween.value(gameObject, "updateMelonieMouthForward", 0f, -0.02f, 0.1f);
            yield return new WaitForSeconds(0.1f);

            // The mouth object is swapped for the lips object while the lips grow and shrink, then
            // swapped back; Reset restores the same visibility.
            melonieMouth.gameObject.SetActive(false);
            melonieLips.gameObject.SetActive(true);
            LeanTween.value(gameObject, "updateMelonieLipsGrow", 0f, 1f, 0.2f);
            yield return new WaitForSeconds(0.45f);

            LeanTween.value(gameObject, "updateMelonieLipsGrow", 1f, 0f, 0.2f);
            yield return new WaitForSeconds(0.2f);

            melonieLips.gameObject.SetActive(false);
            melonieMouth.gameObject.SetActive(true);
            LeanTween.value(gameObject, "updateMelonieMouthClose", 1f, 0f, 0.1f);
            LeanTween.value(gameObject, "updateMelonieMouthForward", -0.02f, 0f, 0.1f);
            LeanTween.value(gameObject, "updateValue1", 1f, 0f, 0.1f);
            yield return new WaitForSeconds(0.2f);

            melonieMouth.enabled = false;
            melonieLips.enabled = false;
        }
        else if (sequence == Globals.Melon.Gary)
        {
            garyMouth.enabled = true;
            garyDrool.enabled = true;

            // Each phase uses length both for its tweens and for the wait after them, so a phase's
            // tweens finish just as the next phase starts.
            float length = 0.3f;
            
            LeanTween.value(gameObject, "updateValue1", 0.0f, 0.2f, length);
            LeanTween.value(gameObject, "updateValue0", 0f, 0.5f, length);
            LeanTween.value(gameObject, "updateGaryBlink", 0f, 0.13f, length);
            LeanTween.value(gameObject, "updateGaryMouthClose", 0f, 1f, length);
            LeanTween.value(gameObject, "updateGaryDroolShrink", 0f, 1f, length);
            yield return new WaitForSeconds(length);

            length = 0.2f;
            LeanTween.value(gameObject, "updateValue0", 0.5f, 0.3f, length);
            LeanTween.value(gameObject, "updateGaryBlink", 0.13f, 0.1f, length);
            LeanTween.value(gameObject, "updateGaryMouthClose", 1f, 0.8f, length);
            LeanTween.value(gameObject, "updateGaryDroolShrink", 1f, 0.8f, length);
            yield return new WaitForSeconds(length);

            LeanTween.value(gameObject, "updateValue0", 0.3f, 0.5f, length);
            LeanTween.value(gameObject, "updateGaryBlink", 0.1f, 0.13f, length);
            LeanTween.value(gameObject, "updateGaryMouthClose", 0.8f, 1f, length);
            LeanTween.value(gameObject, "updateGaryDroolShrink", 0.8f, 1f, length);
            yield return new WaitForSeconds(length);

            yield return new WaitForSeconds(0.5f);

            length = 0.4f;
            LeanTween.value(gameObject, "updateValue0", 0.5f, 0.0f, length);
            LeanTween.value(gameObject, "updateValue1", 0.2f, 0.0f, length);
            LeanTween.value(gameObject, "updateGaryBlink", 0.13f, 0f, length);
            LeanTween.value(gameObject, "updateGaryMouthClose", 1f, 0f, length);
            LeanTween.value(gameObject, "updateGaryDroolShrink", 1f, 0f, length);
            yield return new WaitForSeconds(length);

            garyMouth.enabled = false;
            garyDrool.enabled = false;
        }
        // Reached after every sequence, including one that matched no branch.
        morpher.enabled = false;
    }

    void updateValue0(float val)
    {
        morpher.SetShapeWeight(0, val);
    }

    void updateValue1(float val)
    {
        morpher.SetShapeWeight(1, val);
    }

    void updateValue2(float val)
    {
        morpher.SetShapeWeight(2, val);
    }

    /// <summary>
    /// Scrolls the eye texture vertically by val; Reset returns it to 0.
    /// </summary>
    void updateMelonieBlink(float val)
    {
        melonieBlinkingEye.material.SetTextureOffset("_MainTex", new Vector2(0, val));
    }

    void updateMelonieMouthClose(float val)
    {
        melonieMouth.SetShapeWeight(0, val);
    }

    /// <summary>
    /// Moves the mouth along its local y axis only, keeping x and z; the sequence pushes it to
    /// -0.02 and back to 0.
    /// </summary>
    void updateMelonieMouthForward(float val)
    {
        Vector3 pos = melonieMouth.transform.localPosition;
        pos.y = val;
        melonieMouth.transform.localPosition = pos;
    }

    void updateMelonieLipsGrow(float val)
    {
        melonieLips.SetShapeWeight(0, val);
    }

    void updateGaryBlink(float val)
    {
        // Same vertical texture scroll as Melonie's blink, reaching at most 0.13 in the sequence.
        garyEyeLids.material.SetTextureOffset("_MainTex", new Vector2(0, val));
    }

    void updateGaryMouthClose(float val)
    {
        garyMouth.SetShapeWeight(0, val);
    }

    void updateGaryDroolShrink(float val)
    {
        garyDrool.SetShapeWeight(0, val);
    }

    /// <summary>
    /// Stops the sequence, a pending start and the running tweens, and sets each character's rest
    /// values. Oscar's weight 2 rests at 0.2 and Spike's weight 0 at 0.5, matching where their
    /// sequences start and end.
    /// </summary>
    public void Reset()
    {
        // Stopping the coroutine, the pending Invoke and the tweens first keeps any of them from
        // overwriting the rest values set below.
        StopCoroutine("Animate");
        CancelInvoke("StartAnimate");
        LeanTween.cancel(gameObject);
        audio.Stop();
        if (sequence == Globals.Melon.Oscar)
        {
            updateValue0(0f);
            updateValue1(0f);
            updateValue2(0.2f);
        }
        else if (sequence == Globals.Melon.Spike)
        {
            updateValue0(0.5f);
            updateValue1(0f);
        }
        else if (sequence == Globals.Melon.Melonie)
        {
            updateMelonieBlink(0f);
            updateValue0(0f);
            updateValue1(0f);
            updateMelonieMouthClose(0f);
            updateMelonieLipsGrow(0f);
            updateMelonieMouthForward(0f);
            melonieLips.gameObject.SetActive(false);
            melonieMouth.gameObject.SetActive(true);
        }
        else if (sequence == Globals.Melon.Gary)
        {
            updateValue0(0f);
            updateValue1(0f);
            updateGaryBlink(0f);
            updateGaryMouthClose(0f);
            updateGaryDroolShrink(0f);
        }
    }
}
