/*
 * Holds weak references to registered disposables so that Purge can dispose those still alive
 * without keeping any of them from being collected.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.Core
{
    public static class KoSingletonUtility
    {
        internal static LinkedList<WeakReference> singletons = new LinkedList<WeakReference> ();

        internal static void RegisterSingleton ( IDisposable singleton )
        {
            singletons.AddLast ( new WeakReference ( singleton ) );
        }

        public static void Purge ()
        {
            foreach ( WeakReference entry in singletons )
            {
                if ( entry.IsAlive && ( entry.Target is IDisposable ) )
                {
                    ( entry.Target as IDisposable ).Dispose ();
                }
            }

            // Removes every entry, including dead ones, so each singleton is disposed at most once
            // per registration.
            singletons.Clear ();
        }
    }
}
