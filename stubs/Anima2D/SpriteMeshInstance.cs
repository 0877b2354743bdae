// Stand-in for Anima2D's skinned sprite mesh: a renderer with a colour.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMeshInstance : Renderer
	{
		public Color color = Color.white;
	}
}
