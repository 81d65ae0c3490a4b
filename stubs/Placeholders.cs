// Stand-in namespaces that the settings file imports; the other stand-ins fill them.
namespace R2API { public static class LanguageAPI { } }
namespace On.RoR2.UI { public static class EquipmentIcon { } }
namespace IL.RoR2.UI { public static class EquipmentIcon { } }
namespace RoR2 { public static class Language { } }
namespace RoR2.UI { public class EquipmentIcon { } }
namespace RoR2.ExpansionManagement { public class ExpansionDef { } }
namespace RoR2.ContentManagement { public class ContentPack { } }
namespace UnityEngine.AddressableAssets { public static class Addressables { } }
namespace UnityEngine.ResourceManagement.AsyncOperations { public struct AsyncOperationHandle<T> { } }
namespace AK.Wwise { public class Event { } }
