/*
 * Shows one artifact row in the book, redrawing its icon, count, title and description every frame
 * from the artifact record handed in by SetArtifact.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MenuCollectionArtifact : MonoBehaviour {
	/// <summary>
	/// Sprite cache shared by all rows and filled once, by the first Awake.
	/// </summary>
	static private Dictionary<string, Sprite> icons;

	public Image icon;
	public Text countText;
	public Text titleText;
	public Text descText;
	public GameObject newBadge;
	public ArtifactData.Artifact artifact;

	public void SetArtifact(ArtifactData.Artifact _artifact) {
		artifact = _artifact;
	}

	private void Awake() {
		if(icons == null) {
			icons = new Dictionary<string, Sprite>();
			var sprites = Resources.LoadAll<Sprite>("ui/uietc_0");
			foreach(var sprite in sprites) {
				// Keeps the default icon and every artifact icon whose name ends in "l"; && binds
				// tighter than ||.
				if(sprite.name.Equals("icon_artifact_default") || sprite.name.Contains("icon_artifact") && sprite.name.Substring(sprite.name.Length - 1).Equals("l")) {
					if(!icons.ContainsKey(sprite.name)) {
						icons.Add(sprite.name, sprite);
					}
				}
			}
		}
	}

	void Update() {
		if(icons != null) {
			if(artifact != null) {
				// With no copies owned, the icon is left as it is and the count and description
				// are hidden; the title shows in both cases. The lookup key pads the type to two
				// digits, so type 3 looks up "icon_artifact_03_l".
				if(artifact.count > 0) {
					icon.sprite = icons[string.Format("icon_artifact_{0:D2}_l", (int)artifact.type)];
					countText.gameObject.SetActive(true);
					countText.text = string.Format(LocalizationManager.GetTermTranslation("book_artifact_count"), artifact.count);
					descText.gameObject.SetActive(true);
					descText.text = artifact.GetDesc();
				}
				else {
					descText.gameObject.SetActive(false);
					countText.gameObject.SetActive(false);
				}

				titleText.text = artifact.GetTitle();
			}
		}
	}

	public void ButtonCallback() {

	}
}
