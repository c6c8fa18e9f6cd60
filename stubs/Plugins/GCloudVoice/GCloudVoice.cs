// Stand-in for the GCloudVoice plug-in: GCloudVoice.GetEngine, the way in to the voice engine.
namespace gcloud_voice
{
    public static class GCloudVoice
    {
        static IGCloudVoice s_Engine;

        /// <summary>
        /// The one engine of the process, made on the first call.
        /// </summary>
        public static IGCloudVoice GetEngine()
        {
            if (s_Engine == null)
            {
                s_Engine = new GCloudVoiceEngine();
            }
            return s_Engine;
        }
    }
}
