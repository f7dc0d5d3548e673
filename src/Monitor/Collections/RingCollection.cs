using System;
using System.Collections;
using System.Collections.Generic;

namespace Monitor.Collections {
    /// <summary>
    /// Provides a circular collection which grows its capacity when it fills up.
    /// </summary>
    public class RingCollection<T> : IEnumerable<T> {

        #region Constructors

        /// <summary>
        /// Starts with no storage at all; the first Append grows it to 8 slots.
        /// </summary>
        public RingCollection() : this(0) { }
        public RingCollection(int capacity) {
            // A capacity of zero is allowed, and Append will grow it on first use.
            if (capacity < 0) throw new ArgumentOutOfRangeException("capacity");
            array = new T[capacity];
            head = 0;
            tail = 0;
            size = 0;
        }

        #endregion

        #region Public APIs

        /// <summary>
        /// Allows the user to set or get the capacity of the collection.  Throws an exception if the capacity
        /// is less than the number of items currently in the collection.
        /// </summary>
        public int Capacity {
            get { return array.Length; }
            set {
                // If value is smaller than size, Array.Copy throws an ArgumentException before any
                // field is changed.
                T[] newArray = new T[value];
                if (size > 0) {
                    // Items are contiguous only when head is before tail. A full ring has head
                    // equal to tail and takes the two-part copy below.
                    if (head < tail) {
                        Array.Copy(array, head, newArray, 0, size);
                    } else {
                        Array.Copy(array, head, newArray, 0, array.Length - head);
                        Array.Copy(array, 0, newArray, array.Length - head, tail);
                    }
                }
                array = newArray;
                head = 0;
                // Items are moved to the front, so tail follows them. When the new array is
                // exactly full, tail wraps to 0 to keep the ring rule tail == (head + size) %
                // Length.
                tail = (size == value) ? 0 : size;
            }
        }

        /// <summary>
        /// Clears the collection without changing the current capacity.
        /// </summary>
        public void Clear() {
            // An empty or full ring has head equal to tail and is cleared as two spans, the end
            // part and the start part.
            if (head < tail) {
                Array.Clear(array, head, size);
            } else {
                Array.Clear(array, 0, tail);
                Array.Clear(array, head, array.Length - head);
            }
            head = 0;
            tail = 0;
            size = 0;
        }

        /// <summary>
        /// Adds a new item to the end of the queue, increasing the capacity if necessary.
        /// </summary>
        public void Append(T item) {
            if (size == array.Length) {
                // Grows by half, with a floor of 8 extra slots for small arrays: 0 becomes 8, 8
                // becomes 16, and 16 becomes 24.
                int newCap = array.Length * 3 / 2;
                if (newCap < array.Length + 8) newCap = array.Length + 8;
                Capacity = newCap;
            }
            array[tail] = item;
            tail = (tail + 1 == array.Length) ? 0 : tail + 1;
            size++;
        }

        /// <summary>
        /// Removes and returns the first item.
        /// </summary>
        public T Remove() {
            if (size == 0) throw new InvalidOperationException();
            T res = array[head];
            // Clears the freed slot so the ring no longer keeps a reference to the removed item.
            array[head] = default(T);
            head = (head + 1 == array.Length) ? 0 : head + 1;
            size--;
            return res;
        }

        /// <summary>
        /// Gets the number of filled items in the collection.
        /// </summary>
        public int Count {
            get { return size; }
        }

        /// <summary>
        /// Gets an item in a given position in the collection.  This is a random access which doesn't
        /// change the head or tail.
        /// </summary>
        public T this[int index] {
            get {
                if (index < 0 || index >= size) throw new IndexOutOfRangeException();
                int loc = head + index;
                // One subtraction is enough because head is below Length and index is below size,
                // which is at most Length, so loc stays below twice Length.
                if (loc >= array.Length) loc -= array.Length;
                return array[loc];
            }
            set {
                if (index < 0 || index >= size) throw new IndexOutOfRangeException();
                int loc = head + index;
                if (loc >= array.Length) loc -= array.Length;
                array[loc] = value;
            }
        }

        /// <summary>
        /// Gets the first item in the collection.
        /// </summary>
        public T First {
            get { if (size == 0) throw new InvalidOperationException(); return array[head]; }
            set { if (size == 0) throw new InvalidOperationException(); array[head] = value; }
        }

        /// <summary>
        /// Gets the last item in the collection.
        /// </summary>
        public T Last {
            get {
                if (size == 0) throw new InvalidOperationException();
                // When tail is 0, the last item sits in the final slot of the array.
                return array[(tail == 0) ? array.Length - 1 : tail - 1];
            }
            set {
                if (size == 0) throw new InvalidOperationException();
                array[(tail == 0) ? array.Length - 1 : tail - 1] = value;
            }
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator() {
            return new Enumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() {
            return new Enumerator(this);
        }

        /// <summary>
        /// Index -1 means the enumerator is before the first item. Index -2 means it is past the
        /// end or disposed, and MoveNext then keeps returning false.
        /// </summary>
        private struct Enumerator : IEnumerator<T> {

            private RingCollection<T> collection;
            private int index;

            public Enumerator(RingCollection<T> collection) {
                this.collection = collection;
                index = -1;
            }

            public void Dispose() {
                index = -2;
            }

            public void Reset() {
                index = -1;
            }

            public T Current {
                get {
                    if (index < 0) throw new InvalidOperationException();
                    // Reads through the indexer, so position 0 is always the current head, not
                    // array slot 0.
                    return collection[index];
                }
            }

            object IEnumerator.Current {
                get {
                    if (index < 0) throw new InvalidOperationException();
                    return collection[index];
                }
            }

            public bool MoveNext() {
                if (index == -2) return false;
                index++;
                if (index == collection.size) { index = -2; return false; }
                return true;
            }
        }

        #endregion

        #region Private implementation

        // these members are conceptually a single unit and are only exposed
        // via the public properties.  They need to all be kept in sync.
        private T[] array;
        private int head;
        private int tail;
        private int size;

        #endregion
    } 
}
