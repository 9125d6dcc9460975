/*
 * Sizes and scales a world-space canvas so it exactly covers the orthographic camera's view.
 * Portrait fixes the height at resolution units and landscape fixes the width. With
 * orthographicSize 6.4 and resolution 1280, the scale is 12.8 / 1280 = 0.01.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CanvasSetWorldSpace : MonoBehaviour {
	RectTransform rect;
	
	public bool isPortrait = true;
	public float resolution = 1280;

	private void Awake() {
		rect = GetComponent<RectTransform>();
		float _camHeight = Camera.main.orthographicSize * 2.0f;

		if(isPortrait) {
			float _scale = _camHeight / resolution;
			rect.sizeDelta = new Vector2(resolution * Camera.main.aspect, resolution);
			rect.localScale = new Vector3(_scale, _scale, 1);
		} else {
			float _scale = _camHeight / (resolution / Camera.main.aspect);
			rect.sizeDelta = new Vector2(resolution, resolution / Camera.main.aspect);
			rect.localScale = new Vector3(_scale, _scale, 1);
		}
	}
}
