// Stand-in for MonoMod's generated hooks of EntityStates.Treebot.BaseTreebotState: none are used; a file of the plug-in imports the namespace.
namespace On.EntityStates.Treebot
{
    public static class BaseTreebotState
    {
    }
}
