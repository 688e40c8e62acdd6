// Stand-in for ex2D: the clip data behind exSpriteAnimation, and the ex2D.Detail namespace that src imports without using anything in it.
using UnityEngine;

namespace ex2D
{
	/// <summary>A sprite animation clip: frameCount frames shown at fps each, played with wrapMode.</summary>
	public class exSpriteAnimClip
	{
		public string name;
		public float fps = 30f;
		public int frameCount = 1;
		public WrapMode wrapMode = WrapMode.Once;
	}
}

namespace ex2D.Detail
{
}
