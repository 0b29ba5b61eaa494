/*
 * Only holds inspector-assigned references: sprites, two sprite renderers, a shining object and
 * its animator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.UI
{
	public class MediaIcon : MonoBehaviour
	{
		public List<Sprite> sprites;
		public SpriteRenderer Icon;
		public SpriteRenderer Tower;
		public GameObject Shining;
		public Animator shiningAnim;
	}
}
