// Stand-in for the game's HG library: a pool of collections that are rented and given back to be reused.
using System;
using System.Collections.Generic;

namespace HG
{
    public static class CollectionPool<TElement, TCollection> where TCollection : ICollection<TElement>, new()
    {
        private static readonly Stack<TCollection> pool = new Stack<TCollection>();

        // A pooled collection when one is free, else a new one; either way it is empty.
        public static TCollection RentCollection()
        {
            return pool.Count > 0 ? pool.Pop() : new TCollection();
        }

        // Rents a collection for a using block: disposing the rental gives the collection back.
        public static DisposableRental<TElement, TCollection> RentCollection(out TCollection collection)
        {
            collection = RentCollection();
            return new DisposableRental<TElement, TCollection>(collection);
        }

        // The collection is emptied and kept for the next rent.
        public static void ReturnCollection(TCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            foreach (TCollection pooled in pool)
            {
                if (ReferenceEquals(pooled, collection))
                {
                    throw new InvalidOperationException("CollectionPool.ReturnCollection: the collection was already returned.");
                }
            }
            collection.Clear();
            pool.Push(collection);
        }
    }

    // A rented collection that goes back to its pool when disposed (once).
    public sealed class DisposableRental<TElement, TCollection> : IDisposable where TCollection : ICollection<TElement>, new()
    {
        private TCollection collection;

        public DisposableRental(TCollection collection)
        {
            this.collection = collection;
        }

        public void Dispose()
        {
            if (collection != null)
            {
                CollectionPool<TElement, TCollection>.ReturnCollection(collection);
                collection = default;
            }
        }
    }
}
