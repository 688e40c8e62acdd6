// Stand-in for Unity's engine: legacy Animation. Its clips are scene data, which is not written, so an Animation
// holds no clip states and Play has nothing to play.
using System.Collections;

namespace UnityEngine
{
	public class AnimationState
	{
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public bool Play() { return false; }
		public IEnumerator GetEnumerator() { return new AnimationState[0].GetEnumerator(); }
	}
}
