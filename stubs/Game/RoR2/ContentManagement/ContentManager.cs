// Stand-in for the game: the content manager, which asks the content pack providers for their packs at the game's start and puts them in the catalogs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace RoR2.ContentManagement
{
    public interface IContentPackProvider
    {
        string identifier { get; }

        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);

        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);

        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }

    // What each step of a provider is handed: where it reports how far it has come (0 to 1).
    public abstract class ContentPackLoadArgs
    {
        public float progress { get; private set; }

        public void ReportProgress(float progress) => this.progress = Math.Clamp(progress, 0f, 1f);
    }

    public class LoadStaticContentAsyncArgs : ContentPackLoadArgs
    {
    }

    public class GetContentPackAsyncArgs : ContentPackLoadArgs
    {
        // The pack the provider fills.
        public readonly ContentPack output = new ContentPack();
    }

    public class FinalizeAsyncArgs : ContentPackLoadArgs
    {
    }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);

        // Raised once at the content load: each subscriber adds its providers.
        public static event Action<AddContentPackProviderDelegate> collectContentPackProviders;

        private static readonly List<ContentPack> loadedPacks = new List<ContentPack>();

        // The packs loaded so far, in load order.
        public static IReadOnlyList<ContentPack> loadedContentPacks => loadedPacks;

        // Raises collectContentPackProviders and gives the providers added, in order.
        public static List<IContentPackProvider> CollectProviders()
        {
            var providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(provider => providers.Add(provider));
            return providers;
        }

        // The game's content load: collects the providers, runs each one's three steps to their end
        // (all static content first, then all packs, then all finalizers) and registers the packs.
        public static void LoadContent()
        {
            List<IContentPackProvider> providers = CollectProviders();
            foreach (IContentPackProvider provider in providers)
            {
                RunToEnd(provider.LoadStaticContentAsync(new LoadStaticContentAsyncArgs()));
            }
            foreach (IContentPackProvider provider in providers)
            {
                var args = new GetContentPackAsyncArgs();
                RunToEnd(provider.GenerateContentPackAsync(args));
                RegisterContentPack(args.output);
            }
            foreach (IContentPackProvider provider in providers)
            {
                RunToEnd(provider.FinalizeAsync(new FinalizeAsyncArgs()));
            }
        }

        // Puts a finished pack in the game: its buff defs get their indexes in BuffCatalog.
        private static void RegisterContentPack(ContentPack contentPack)
        {
            foreach (BuffDef buffDef in contentPack.buffDefs)
            {
                BuffCatalog.Register(buffDef);
            }
            loadedPacks.Add(contentPack);
        }

        // Steps an enumerator to its end, and any enumerator it yields, as the game's loader does.
        private static void RunToEnd(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                }
                else if (top.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                }
            }
        }
    }
}
