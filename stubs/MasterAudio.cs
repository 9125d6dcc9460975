// Stand-in for Dark Tonic's Master Audio (headless): there is no sound device, so nothing plays;
// it keeps the muted flags.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
    }

    public class MasterAudio : MonoBehaviour
    {
        public static bool MixerMuted { get; set; }
        public static bool PlaylistsMuted { get; set; }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return new PlaySoundResult();
        }

        /// <summary>
        /// This always returns false here, whereas Master Audio returns whether the sound was
        /// played.
        /// </summary>
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return false;
        }

        public static bool TriggerPlaylistClip(string clipName)
        {
            return false;
        }

        public static void StopBus(string busName)
        {
        }

        public static void PauseEverything()
        {
        }

        public static void UnpauseEverything()
        {
        }
    }
}
