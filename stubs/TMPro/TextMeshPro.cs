// Stand-in for TextMesh Pro: the UI text component, keeping its text, size and colour.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		public string text = "";
		public float fontSize = 36f;
	}
	public class TextMeshProUGUI : TMP_Text { }
}
