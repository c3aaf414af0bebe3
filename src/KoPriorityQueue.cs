using System;
using System.Collections.Generic;
using System.Collections;

namespace Bellanor.Core
{
    // a priority queue based on a binary minheap in an array representation
    public class KoPriorityQueue<T> : IEnumerable<T> where T : IComparable<T>
    {
        /// <summary>
        /// A binary min-heap stored flat: the children of i sit at 2i+1 and 2i+2, and data[0] is
        /// always the smallest.
        /// </summary>
        private List<T> data;

        public KoPriorityQueue ()
        {
            this.data = new List<T> ();
        }

        public KoPriorityQueue ( IEnumerable<T> collection ) : this ()
        {
            foreach ( T item in collection )
            {
                Enqueue ( item );
            }
        }

        /// <summary>
        /// Enumeration walks the array in heap order, not sorted order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator ()
        {
            return data.GetEnumerator ();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator ()
        {
            return data.GetEnumerator ();
        }

        /// <summary>
        /// Sifts the new item up toward the root, so Enqueue costs O(log n).
        /// </summary>
        public void Enqueue ( T item )
        {
            data.Add ( item );
            int ci = data.Count - 1; // child index; start at end
            while ( ci > 0 )
            {
                int pi = ( ci - 1 ) / 2; // parent index
                if ( data[ci].CompareTo ( data[pi] ) >= 0 ) break; // child item is larger than (or equal) parent so we're done
                T tmp = data[ci];
                data[ci] = data[pi];
                data[pi] = tmp;
                ci = pi;
            }
        }

        /// <summary>
        /// On an empty queue the first index read throws ArgumentOutOfRangeException. Dequeue costs
        /// O(log n).
        /// </summary>
        public T Dequeue ()
        {
            // assumes pq is not empty; up to calling code
            int li = data.Count - 1; // last index (before removal)
            T frontItem = data[0]; // fetch the front
            // Moving the last item into the root keeps the tree complete; the loop then sifts it
            // down. With one item, it overwrites itself and is removed, leaving the queue empty.
            data[0] = data[li];
            data.RemoveAt ( li );
            --li; // last index (after removal)
            int pi = 0; // parent index. start at front of pq
            while ( true )
            {
                int ci = pi * 2 + 1; // left child index of parent
                if ( ci > li ) break; // no children so done
                int rc = ci + 1;     // right child
                if ( rc <= li && data[rc].CompareTo ( data[ci] ) < 0 ) // if there is a rc (ci + 1), and it is smaller than left child, use the rc instead
                    ci = rc;
                if ( data[pi].CompareTo ( data[ci] ) <= 0 ) break; // parent is smaller than (or equal to) smallest child so done
                T tmp = data[pi]; data[pi] = data[ci]; data[ci] = tmp; // swap parent and child
                pi = ci;
            }
            return frontItem;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException on an empty queue.
        /// </summary>
        public T Peek ()
        {
            return data[0];
        }

        public int Count ()
        {
            return data.Count;
        }

        /// <summary>
        /// Enqueues the remaining items again, so the heap order holds after the removal.
        /// </summary>
        public bool Remove ( T item )
        {
            List<T> rest = data;
            this.data = new List<T> ();
            bool removed = rest.Remove ( item );
            foreach ( T other in rest ) Enqueue ( other );
            return removed;
        }

        // a check to see if it's a minheap
        private bool IsConsistent ()
        {
            if ( data.Count == 0 ) return true;
            int li = data.Count - 1; // last index
            for ( int pi = 0; pi < data.Count; ++pi ) // each parent index
            {
                int lci = 2 * pi + 1; // left child index
                int rci = 2 * pi + 2; // right child index

                if ( lci <= li && data[pi].CompareTo ( data[lci] ) > 0 ) return false; // if lc exists and it's greater than parent then bad.
                if ( rci <= li && data[pi].CompareTo ( data[rci] ) > 0 ) return false; // check the right child too.
            }
            return true; // passed all checks
        } // IsConsistent
    } // KoPriorityQueue
}
