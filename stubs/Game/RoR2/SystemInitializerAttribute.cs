// Stand-in for the game: marks a static method the game runs at its start, after the systems it depends on.
using System;

namespace RoR2
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SystemInitializerAttribute : Attribute
    {
        public readonly Type[] dependencies;

        public SystemInitializerAttribute(params Type[] dependencies) => this.dependencies = dependencies;
    }
}
