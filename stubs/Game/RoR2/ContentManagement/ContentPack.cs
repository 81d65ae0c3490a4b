// Stand-in for the game: a content pack (the defs one provider adds to the game) and its asset collections.
using System.Collections;
using System.Collections.Generic;

namespace RoR2.ContentManagement
{
    public class ContentPack
    {
        public string identifier;
        public readonly NamedAssetCollection<BuffDef> buffDefs = new NamedAssetCollection<BuffDef>();
        public readonly NamedAssetCollection<EffectDef> effectDefs = new NamedAssetCollection<EffectDef>();

        // Copies the identifier and every asset of src into dest.
        public static void Copy(ContentPack src, ContentPack dest)
        {
            dest.identifier = src.identifier;
            dest.buffDefs.Add(src.buffDefs.ToArray());
            dest.effectDefs.Add(src.effectDefs.ToArray());
        }
    }

    // Assets kept in the order added.
    public class NamedAssetCollection<TAsset> : IEnumerable<TAsset>
    {
        private readonly List<TAsset> assets = new List<TAsset>();

        public void Add(TAsset[] newAssets) => assets.AddRange(newAssets);

        public TAsset[] ToArray() => assets.ToArray();

        public IEnumerator<TAsset> GetEnumerator() => assets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
