// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing; keeps its settings and
// whether it plays. It plays from creation; a non-looping one stops once duration has passed in
// game time (scaled by playbackSpeed).
namespace UnityEngine
{
    /// <summary>A particle effect that keeps its start size and colour, speed and play state.</summary>
    public class ParticleSystem : Component
    {
        private float _playbackSpeed = 1f;
        private float _startSize = 1f;
        private Color _startColor = Color.white;
        private bool _playing = true;
        private float _playStart = Time.time;

        /// <summary>Whether it starts again after duration; set by the prefab.</summary>
        public bool loop = true;
        /// <summary>Seconds one run lasts; set by the prefab.</summary>
        public float duration = 5f;

        public float playbackSpeed { get { return _playbackSpeed; } set { _playbackSpeed = value; } }
        public float startSize { get { return _startSize; } set { _startSize = value; } }
        public Color startColor { get { return _startColor; } set { _startColor = value; } }

        public bool isPlaying
        {
            get { return _playing && (loop || (Time.time - _playStart) * _playbackSpeed < duration); }
        }

        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            _playing = true;
            _playStart = Time.time;
        }

        public void Stop() { _playing = false; }
    }
}
