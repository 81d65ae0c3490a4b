// Stand-in for MonoMod's generated hooks of RoR2.Projectile.ProjectileController: none are used; a file of the plug-in imports the class statically.
namespace On.RoR2.Projectile
{
    public static class ProjectileController
    {
    }
}
