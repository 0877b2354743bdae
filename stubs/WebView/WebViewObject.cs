// Stand-in for the unity-webview plug-in's WebViewObject: a component that, having no native web view,
// prints the page and the margins it would show.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	string url;
	int left, top, right, bottom;
	bool visible;

	public void Init ()
	{
		// ネイティブのビューが無いので用意するものは無い
	}

	public void LoadURL (string url)
	{
		this.url = url;
		if (visible) {
			Print ();
		}
	}

	public void SetMargins (int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		if (visible) {
			Print ();
		}
	}

	public void SetVisibility (bool visible)
	{
		this.visible = visible;
		Print ();
	}

	void Print ()
	{
		Engine.Print ("WebView " + (visible ? "shows " : "hidden: ") + url + " margins left " + left + " top " + top
			+ " right " + right + " bottom " + bottom);
	}
}
