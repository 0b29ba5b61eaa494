/*
 * Serializable bundle of UI references showing one region's name, bar images and count.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Script.UI
{
	[System.Serializable]
	public class DescriptionPanelCCP {
		/// <summary>
		/// Inspector editing is limited to 1–6.
		/// </summary>
		[Range(1,6)]
		public int				regionId;
		public Text				regionName;
		public Image			barBackground;
		public Image			barForeground;
		public Text  			labCount;

	}
}
