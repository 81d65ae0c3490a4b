// Stand-in for the Unity engine: namespaces and classes that the plug-in only imports (`using`, `using static`), each with one type so it exists.
namespace UnityEngine
{
    public class SendMouseEvents { }
}

namespace UnityEngine.UI
{
    public class Image { }
    public class Button { public class ButtonClickedEvent { } }
    public class CanvasScaler { }
    public class GridLayoutGroup { }
    public class Scrollbar { }
    public class Selectable { }
    public class Toggle { }
}

namespace UnityEngine.Jobs
{
    public struct TransformAccessArray { }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo { }
}

namespace Unity.Jobs
{
    public struct JobHandle { }
}

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct { }
}
