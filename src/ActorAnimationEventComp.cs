using UnityEngine;

/// <summary>
/// Sits on a role's animated body and plays its footsteps: the walk and run clips call FootStep at
/// each step, which plays WalkSoundPath (a sound under Resources/Sound) from the body, as a sound
/// placed in the scene. While the component is disabled the steps are silent.
/// </summary>
public class ActorAnimationEventComp : MonoBehaviour
{
    const string SoundFolder = "Sound/";

    public string WalkSoundPath = string.Empty;

    private AudioSource mSource;

    void FootStep()
    {
        if (string.IsNullOrEmpty(WalkSoundPath))
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>(SoundFolder + WalkSoundPath);
        if (clip == null)
        {
            return;
        }
        if (mSource == null)
        {
            mSource = gameObject.AddComponent<AudioSource>();
        }
        mSource.clip = clip;
        mSource.loop = false;
        mSource.volume = SingletonBehaviour<AudioManager>.instance.SeVolume;
        mSource.Play();
    }
}
