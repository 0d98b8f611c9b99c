// Stands in for third-party namespaces that the game imports with `using` but takes no type from (DOTween, HOTween, KopiLua, PoolManager, Prime31, Spine, UI Widgets): one empty marker each.
namespace DG.Tweening { internal class Marker { } }
namespace Holoville.HOTween { internal class Marker { } }
namespace KopiLua { internal class Marker { } }
namespace PathologicalGames { internal class Marker { } }
namespace Prime31 { internal class Marker { } }
namespace Spine { internal class Marker { } }
namespace Spine.Unity { internal class Marker { } }
namespace UIWidgets { internal class Marker { } }
