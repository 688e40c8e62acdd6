// Stand-in for HOTween: src only imports Holoville.HOTween and Holoville.HOTween.Core (PlayCustomAnimation.cs) and calls nothing in them, so only the namespaces are declared.
namespace Holoville.HOTween
{
}

namespace Holoville.HOTween.Core
{
}
