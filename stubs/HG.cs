// Stand-in for the game's helper library (HG): plain, only what the mod calls.
using System.Collections.Generic;

namespace HG
{
    public static partial class CollectionPool<TElement, TCollection> where TCollection : ICollection<TElement>, new()
    {
        public static TCollection RentCollection()
        {
            return new TCollection();
        }
    }
}
