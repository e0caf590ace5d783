// Part of the stand-in for the Unity engine (not Unity itself): namespaces the scripts name in `using`
// directives but take nothing from.
namespace UnityEngine.SceneManagement
{
    internal class SceneManagementPlaceholder { }
}

namespace UnityEngine.SocialPlatforms
{
    internal class SocialPlatformsPlaceholder { }
}
