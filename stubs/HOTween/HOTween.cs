// Stand-in for HOTween: src only imports Holoville.HOTween and Holoville.HOTween.Core (PlayCustomAnimation.cs) and calls nothing in them, so these hold just their namespaces' main types.
namespace Holoville.HOTween
{
	public static class HOTween
	{
	}
}

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
	}
}
