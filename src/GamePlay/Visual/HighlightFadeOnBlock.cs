/*
 * Fades a highlight color onto a block's materials through their "blendColor" and "isHighlight"
 * shader values. StartFadeIn turns the flag and the outline on and raises alpha, and StartFadeOut
 * lowers it; each runs one step at once, and Update then steps while a fade is on. StartFadeIn
 * must be called before StartFadeOut, since it sets the block that every fade step reads.
 */
using Assets.Script.Data;
using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class HighlightFadeOnBlock : MonoBehaviour
    {
        public delegate void OnHighlightFadeEnd();

        public OnHighlightFadeEnd onHighlightFadeEnd;

        /// <summary>
        /// True from a start call until the fade reaches its end; Update does nothing while it is
        /// false.
        /// </summary>
        private bool _isFadeGoingOn = false;

        private bool _isFadeIn = false;

        private Block _block;

        private float _highlightAlpha = 0;

        private Color _highlightColor = Color.white;

        public bool IsInFading
        {
            get { return _isFadeGoingOn; }
        }

        private void Update()
        {
			_OnFade();
        }

        public void StartFadeIn(Block affectBlock,Color highlightColor)
        {
            _isFadeIn = true;
            _isFadeGoingOn = true;
            _block = affectBlock;
            _highlightColor = highlightColor;
            _highlightAlpha = 0;
            Material[] mats = affectBlock.meshRenderer.materials;
            if (mats != null)
            {
                for (int i = 0; i < mats.Length; ++i)
                {
                    if (_isFadeIn)
                    {
                        mats[i].SetInt("isHighlight", 1);
                    }
                }
            }
               

            _block.UpdateBlockOutline(true);
            _OnFade();
        }

        public void StartFadeOut()
        {
            _isFadeIn = false;
            _isFadeGoingOn = true;
            _OnFade();
        }

        private void _OnFade()
        {
            if (!_isFadeGoingOn)
                return;
            Material[] mats = _block.meshRenderer.materials;
            if (mats != null)
            {
                if (_isFadeIn)
                {
                    // Alpha changes by deltaTime / highlightFadeSpeed per step, so
                    // highlightFadeSpeed is the time for a full 0 to 1 fade; a value of 0.5 raises
                    // alpha by 2 per second.
                    _highlightAlpha += (1 / DisasterManager.Instance.highlightFadeSpeed) *  TimeManager.Instance.deltaTime;
                    _highlightAlpha = Mathf.Clamp(_highlightAlpha, 0f, 1f);
                    Color c = new Color(_highlightColor.r, _highlightColor.g, _highlightColor.b, _highlightAlpha);
                    for( int i = 0;i < mats.Length;++i)
                    {
                        mats[i].SetColor("blendColor", c);
                    }
                    
                    // Fade-in stops once alpha reaches the color's own alpha: with alpha 0.6 and
                    // speed 0.5 that takes about 0.3 seconds, and a later fade-out starts from
                    // there.
                    if (_highlightAlpha >= _highlightColor.a)
                    {
                        _EndFade();
                    }
                }
                else
                {
                    _highlightAlpha -= (1 / DisasterManager.Instance.highlightFadeSpeed) * TimeManager.Instance.deltaTime;
                    _highlightAlpha = Mathf.Clamp(_highlightAlpha, 0f, 1f);
                    Color c = new Color(_highlightColor.r, _highlightColor.g, _highlightColor.b, _highlightAlpha);

                    for (int i = 0; i < mats.Length; ++i)
                    {
                        mats[i].SetColor("blendColor", c);
                    }
                    if (_highlightAlpha <= 0)
                    {
                        _EndFade();
                    }
                }
            }
        }

        private void _EndFade()
        {
            _isFadeGoingOn = false;
     
            // Only the end of a fade-out clears the highlight flag, fires the callback and removes
            // the outline; a finished fade-in leaves the highlight shown.
            if (!_isFadeIn)
            {
                Material[] mats = _block.meshRenderer.materials;
                if(mats != null)
                {
                    for (int i = 0; i < mats.Length; ++i)
                    {
                        mats[i].SetInt("isHighlight", 0);
                    }
                    // The callback runs only when the renderer returns a materials array.
                    if (onHighlightFadeEnd != null)
                    {
                        onHighlightFadeEnd.Invoke();
                    }
                }
                  
                _block.UpdateBlockOutline(false);
            }
        }
    }
}
