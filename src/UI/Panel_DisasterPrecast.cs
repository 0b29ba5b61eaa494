/*
 * Scales and fades a two-layer overlay to match camera zoom, and tells DisasterPrecastEffect where
 * the foreground sits on screen. On show, it converts the foreground's anchored position into 0–1
 * viewport coordinates and stores them in a static field. Each frame, it maps the camera's field
 * of view to a rate, which scales both layers up and fades them toward their minimum alpha as the
 * view narrows.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Cameras;

namespace Assets.Script.UI
{
	public class Panel_DisasterPrecast : UIPanelBase
	{
		public RectTransform Rect_Background;
		public RectTransform Rect_Foreground;
		public Image Image_Background;
		public Image Image_Foreground;
		public float Image_Background_MinAlpha = 0;
		public Vector3 Image_Background_MaxScale = Vector3.one * 2;
		public float Image_Background_MaxAlpha = 0.5f;
		public Vector3 Image_Foreground_MaxScale = Vector3.one * 2;
		public float Image_Foreground_MaxAlpha = 1;
		public float Image_Foreground_MinAlpha = 0.6f;

		public override UIPanelType GetPanelType()
		{
			return UIPanelType.Disaster_Precast;
		}

		public override UITimeType GetTimeType()
		{
			return UITimeType.Normal;
		}

		public override void OnShowPanel()
		{
			Canvas canvas = this.GetComponent<Canvas>();
			canvas.worldCamera = CameraControl.Instance.popupCamera;

			var canvasScaler = this.GetComponent<CanvasScaler>();
			var canvasWidth = canvasScaler.referenceResolution.x;
			var canvasHeight = canvasScaler.referenceResolution.y;

			// Treats anchoredPosition as an offset from the canvas centre. With a width of 1920, x
			// = 0 gives (0 + 960) / 1920 = 0.5.
			var canvasOffsetXByNormalized = (Image_Foreground.rectTransform.anchoredPosition.x + canvasWidth / 2) / canvasWidth;
			var canvasOffsetYByNormalized = (Image_Foreground.rectTransform.anchoredPosition.y + canvasHeight / 2) / canvasHeight;
			var viewportPos = new Vector3(canvasOffsetXByNormalized, canvasOffsetYByNormalized, 0);
			DisasterPrecastEffect.s_ray_viewPos = viewportPos;
		}

		public override void OnHidePanel()
		{
			
		}
		
		private void Update()
		{
			var minCameraSize = CameraControl.Instance.MinSize;
			var maxCameraSize = CameraControl.Instance.MaxSize;
			var currCameraSize = CameraControl.Instance.targetCamera.fieldOfView;
			// The rate is 0 at MaxSize and 1 at MinSize. With MinSize 20, MaxSize 60 and a field
			// of view of 40, the rate is 0.5.
			var currCameraSizeRate = (maxCameraSize - currCameraSize) / (maxCameraSize - minCameraSize);
			// Lerp clamps the rate to 0–1, so a field of view outside the range stops at the end
			// values.
			Rect_Background.localScale = Vector3.Lerp(Vector3.one, Image_Background_MaxScale, currCameraSizeRate);
			Rect_Foreground.localScale = Vector3.Lerp(Vector3.one, Image_Foreground_MaxScale, currCameraSizeRate);

			// Alpha moves from MaxAlpha down to MinAlpha as the view narrows, while the scale
			// grows.
			var backgroundAlpha = Mathf.Lerp(this.Image_Background_MaxAlpha, this.Image_Background_MinAlpha, currCameraSizeRate);
			var backgroundColor = this.Image_Background.color;
			backgroundColor.a = backgroundAlpha;
			this.Image_Background.color = backgroundColor;
			var foregroundAlpha = Mathf.Lerp(this.Image_Foreground_MaxAlpha, this.Image_Foreground_MinAlpha, currCameraSizeRate);
			var foregroundColor = this.Image_Foreground.color;
			foregroundColor.a = foregroundAlpha;
			this.Image_Foreground.color = foregroundColor;
		}
	}
}
