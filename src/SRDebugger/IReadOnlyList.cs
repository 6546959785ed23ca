/*
 * Minimal read-only list: a count and an index getter on top of enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace SRDebugger
{
    /// <summary>
    /// Declared in SRDebugger, so inside that namespace this name resolves here before any imported
    /// IReadOnlyList; valid indices run 0 to Count - 1, for example 0 to 2 for three items.
    /// </summary>
    public interface IReadOnlyList<T> : IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// Gets the number of elements in the Readonly Collection.
        /// </summary>
        /// <returns>The number of elements contained in the
        /// System.Collections.Generic.ICollection`1.</returns>
        int Count { get; }

        /// <summary>
        /// Gets the value for at the specified index. [Uperating by address]
        /// </summary>
        /// <param name="index"> The zero-based index of the item to get</param>
        /// <returns>Element with specified address</returns>
        T this[int index] { get; }
    }
}
