using System;
using System.Collections.Generic;
using Assets.Script.Manager.General;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// How a sound effect lowers the music while it plays.
    /// </summary>
    public enum SoundDuckingSetting
    {
        DoNotDuck,
        Duck,
    }

    /// <summary>
    /// Plays the music ("connections") and the sound effects, keeps the music and sound mute
    /// switches, and pauses with the game. The mute switches go into the profile save. With no
    /// audio device the state is kept: the music that plays and the last effect played.
    /// </summary>
    public class SoundManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// Called when a sound effect has finished playing.
        /// </summary>
        public delegate void SongCallBack();

        private static SoundManager _instance;

        public static SoundManager Instance
        {
            get { return _instance; }
        }

        public bool mutedMusic;
        public bool mutedSFX;
        /// <summary>
        /// True until the start menu has been shown once.
        /// </summary>
        public bool isFirstEnter = true;

        private bool _isPaused;

        /// <summary>
        /// The music connection last asked for; it is heard unless the music is muted or paused.
        /// </summary>
        public string CurrentConnection { get; private set; }

        /// <summary>
        /// The last sound effect that was heard (muted effects are not played).
        /// </summary>
        public string LastSFX { get; private set; }

        public bool IsMusicPlaying
        {
            get { return !string.IsNullOrEmpty(CurrentConnection) && !mutedMusic && !_isPaused; }
        }

        private void Awake()
        {
            if (_instance)
            {
                Destroy(this);
                return;
            }
            _instance = this;
        }

        /// <summary>
        /// Plays the music of a scene: the menu music on the title screen, and the current phase's
        /// music (UIManager.GetSoundConnection) in a scenario.
        /// </summary>
        public void HandleLevel(int level)
        {
            if (level == (int)ESceneType.TITLE_SCREEN)
            {
                PlayConnection("mus_menu");
            }
            else if (UIManager.Instance != null)
            {
                PlayConnection(UIManager.Instance.GetSoundConnection);
            }
        }

        #region Static API
        public static void PlayConnection(string connectionName)
        {
            PlayConnection(connectionName, false);
        }

        /// <summary>
        /// Switches the music to a connection; asking for the one already playing keeps it going
        /// unless restart is set.
        /// </summary>
        public static void PlayConnection(string connectionName, bool restart)
        {
            if (_instance == null || (!restart && _instance.CurrentConnection == connectionName))
            {
                return;
            }
            _instance.CurrentConnection = connectionName;
        }

        /// <summary>
        /// Plays a sound effect unless sound effects are muted. Volume, pitch, position and ducking
        /// have no effect without an audio device; the callback runs when the effect is over, which
        /// is at once.
        /// </summary>
        public static void PlaySFX(string sfxName, bool loop = false, float delay = 0f, float volume = float.MaxValue,
            float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack callback = null,
            SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
        {
            if (_instance == null || _instance.mutedSFX)
            {
                return;
            }
            _instance.LastSFX = sfxName;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The big-news popup sound: an effect that ducks the music.
        /// </summary>
        public static void PlaySFXForBigNewsUp(string sfxName, bool loop = false, float delay = 0f,
            float volume = float.MaxValue, float pitch = float.MaxValue)
        {
            PlaySFX(sfxName, loop, delay, volume, pitch, default(Vector3), null, SoundDuckingSetting.Duck);
        }

        /// <summary>
        /// Plays an effect of a capped group (such as "Disasters"), whose simultaneous sounds the
        /// mixer limits.
        /// </summary>
        public static void PlaySFXOnCap(string sfxName, string capName)
        {
            PlaySFX(sfxName);
        }

        public static void MuteMusic()
        {
            _instance.mutedMusic = !_instance.mutedMusic;
        }

        public static void MuteSFX()
        {
            _instance.mutedSFX = !_instance.mutedSFX;
        }

        public static void Pause()
        {
            if (_instance != null)
            {
                _instance._isPaused = true;
            }
        }

        public static void UnPause()
        {
            if (_instance != null)
            {
                _instance._isPaused = false;
            }
        }
        #endregion

        #region ISerializableData
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["mutedMusic"] = mutedMusic;
            data["mutedSFX"] = mutedSFX;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            mutedMusic = Convert.ToBoolean(data["mutedMusic"]);
            mutedSFX = Convert.ToBoolean(data["mutedSFX"]);
        }
        #endregion
    }
}
