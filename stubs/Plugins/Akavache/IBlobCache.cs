// Stands in for Akavache's IBlobCache: a keyed object store whose entries may expire.
using System;
using System.Collections.Generic;

namespace Akavache
{
    public interface IBlobCache
    {
        /// <summary>
        /// Stores value under key (replacing what was there) until absoluteExpiration, or for ever.
        /// </summary>
        void Insert<T>(string key, T value, DateTimeOffset? absoluteExpiration);

        /// <summary>
        /// The value under key as T; throws <see cref="KeyNotFoundException"/> when the key is
        /// missing or expired.
        /// </summary>
        T Get<T>(string key);

        /// <summary>
        /// Removes every entry that was stored as T.
        /// </summary>
        void InvalidateAll<T>();
    }
}
