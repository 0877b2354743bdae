// Stand-in for TextMesh Pro: text components keeping their text, size and colour.
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		public string text = "";
		public float fontSize = 36f;
		public TextAlignmentOptions alignment;
		public int maxVisibleCharacters = 99999;
	}
	public class TextMeshProUGUI : TMP_Text { }
	public class TextMeshPro : TMP_Text { }
}
