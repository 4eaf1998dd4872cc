/*
 * Wraps a delegate that yields components so it runs only at first enumeration, with every later
 * pass reusing the cached sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELMEDEX.Components.Internal
{
   internal class LazyComponentCollection<TComponent> : IEnumerable<TComponent> where TComponent : class
   {

      readonly Func<IEnumerable<TComponent>> _CollectionRetrievalAction;

      /// <summary>
      /// Volatile so the unlocked null check sees a sequence stored by another thread.
      /// </summary>
      volatile IEnumerable<TComponent> _Collection;

      readonly object _CollectionLock = new object();

      public LazyComponentCollection(Func<IEnumerable<TComponent>> collectionRetrievalAction)
      {

         Guard.ArgumentNotNull(collectionRetrievalAction, "collectionRetrievalAction");


         _CollectionRetrievalAction = collectionRetrievalAction;

      }

      IEnumerator<TComponent> IEnumerable<TComponent>.GetEnumerator()
      {

         return GetEnumeratorImplementation();

      }

      IEnumerator IEnumerable.GetEnumerator()
      {

         return GetEnumeratorImplementation();

      }

      private IEnumerator<TComponent> GetEnumeratorImplementation()
      {
         if (_Collection == null)
         {

            lock (_CollectionLock)
            {

               // Rechecked under the lock so threads that raced past the first check don't call
               // the delegate again.
               if (_Collection == null)
               {

                  // A null result isn't cached, so the next enumeration calls the delegate again.
                  _Collection = _CollectionRetrievalAction();

               }

            }

         }

         return _Collection != null ? _Collection.GetEnumerator() : null;

      }
   }
}
