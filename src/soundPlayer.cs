using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the reading scene's sounds: clip 1 when a sheet is graded, clip 2 when its test is not found,
/// spoken or as a bip.
/// </summary>
public class soundPlayer : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] speechClips;
    public AudioClip[] bipClips;

    public IEnumerator SpeechPlay(int i)
    {
        return Play(speechClips[i - 1]);
    }

    public IEnumerator BipPlay(int i)
    {
        return Play(bipClips[i - 1]);
    }

    IEnumerator Play(AudioClip clip)
    {
        source.clip = clip;
        source.Play();
        yield return new WaitForSeconds(clip.length);
    }
}
