// Stand-in for the game: the buff definition and its index.
using System;
using UnityEngine;

namespace RoR2
{
    public enum BuffIndex
    {
        None = -1
    }

    public class BuffDef : ScriptableObject
    {
        [Flags]
        public enum Flags : uint
        {
            None = 0
        }

        // How the stack count is shown next to the buff's icon.
        public enum StackingDisplayMethod
        {
            Default,
            Percentage
        }

        public BuffIndex buffIndex = BuffIndex.None;
        public Color buffColor = Color.white;
        public Sprite iconSprite;
        public bool canStack;
        public bool isDebuff;
        public bool isCooldown;
        public bool isHidden;
        public bool isDOT;
        public bool ignoreGrowthNectar;
        public Flags flags;
        public StackingDisplayMethod stackingDisplayMethod;
        public EliteDef eliteDef;
        public ItemDef[] itemAssociation = Array.Empty<ItemDef>();
    }
}
