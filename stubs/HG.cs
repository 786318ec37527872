// Stand-in for the game's helper library (HG): plain, only what the mod calls.
using System.Collections.Generic;

namespace HG
{
    public static partial class CollectionPool<TElement, TCollection> where TCollection : ICollection<TElement>, new()
    {
        static readonly Stack<TCollection> pool = new Stack<TCollection>();

        public static TCollection RentCollection()
        {
            return pool.Count > 0 ? pool.Pop() : new TCollection();
        }

        public static void ReturnCollection(TCollection collection)
        {
            collection.Clear();
            pool.Push(collection);
        }
    }
}
