using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// Fades a disaster's visual out: its particle systems stop emitting and the alpha of its
    /// renderers' colour goes from 1 to 0 over fadeTime seconds. Fading again while fading does
    /// nothing; the object is whole again when the pool hands it out anew.
    /// </summary>
    public class VFXFade : MonoBehaviour
    {
        public float fadeTime = 1f;

        private bool _isFading;
        private float _fadeTimeLeft;

        private void OnEnable()
        {
            _isFading = false;
            _SetAlpha(1f);
        }

        public void StartFadeOut()
        {
            if (_isFading)
            {
                return;
            }
            _isFading = true;
            _fadeTimeLeft = fadeTime;
            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
            {
                particle.Stop();
            }
        }

        private void Update()
        {
            if (!_isFading || _fadeTimeLeft <= 0f)
            {
                return;
            }
            _fadeTimeLeft -= Time.deltaTime;
            _SetAlpha(Mathf.Clamp01(_fadeTimeLeft / fadeTime));
        }

        private void _SetAlpha(float alpha)
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
            {
                Material material = renderer.material;
                if (material != null)
                {
                    Color color = material.color;
                    color.a = alpha;
                    material.color = color;
                }
            }
        }
    }
}
