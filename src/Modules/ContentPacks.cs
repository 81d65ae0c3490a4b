/*
 * Supplies this mod's effects and buffs to the game's content loader. Initialize builds the
 * effects and subscribes to provider collection, and the loader then calls the three async steps
 * in turn. The first step fills contentPack from the shared lists and the second copies it into
 * the output.
 */
using RoR2.ContentManagement;

namespace GalvoVel.Modules
{
    internal class ContentPacks : IContentPackProvider
    {
        internal ContentPack contentPack = new ContentPack();

        public string identifier => "com.Renvirix.BraleriaModpackBaseMod";

        public void Initialize()
        {
            Effects.RegisterEffects();
            ContentManager.collectContentPackProviders += ContentManager_collectContentPackProviders;
        }

        private void ContentManager_collectContentPackProviders(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            addContentPackProvider(this);
        }

        public System.Collections.IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            contentPack.identifier = identifier;

            // ToArray takes a snapshot of the lists at this moment, so definitions added
            // afterwards are not included in the pack.
            contentPack.effectDefs.Add(Effects.effectDefs.ToArray());
            contentPack.buffDefs.Add(Buffs.buffDefs.ToArray());

            args.ReportProgress(1f);
            yield break;
        }

        public System.Collections.IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            ContentPack.Copy(contentPack, args.output);
            args.ReportProgress(1f);
            yield break;
        }

        public System.Collections.IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }
    }
}
