// Stands in for Akavache's object extension methods (GetObject, InsertObject, InvalidateAllObjects).
// The work is done at the call, so a call that is not awaited still takes effect; the returned
// observable has already completed with one value or the error.
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache
{
    public static class BlobCacheExtensions
    {
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            try
            {
                return Observable.Return(blobCache.Get<T>(key));
            }
            catch (Exception ex)
            {
                return Observable.Throw<T>(ex);
            }
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return Run(() => blobCache.Insert(key, value, absoluteExpiration));
        }

        public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache blobCache)
        {
            return Run(blobCache.InvalidateAll<T>);
        }

        static IObservable<Unit> Run(Action action)
        {
            try
            {
                action();
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }
    }
}
