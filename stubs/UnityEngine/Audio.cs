// Stand-in for the Unity engine: AudioClip and AudioSource. Nothing is heard: a source that plays
// reports isPlaying until its clip's length has passed in game time (for ever when it loops).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float m_StartTime = -1f;

        public bool isPlaying
        {
            get
            {
                if (m_StartTime < 0f || clip == null)
                {
                    return false;
                }
                return loop || Time.time - m_StartTime < clip.length;
            }
        }

        public void Play()
        {
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_StartTime = -1f;
        }
    }
}
