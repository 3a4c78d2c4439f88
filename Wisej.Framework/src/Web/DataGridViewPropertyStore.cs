/*
 * Keeps property values in a small array of key/value entries, where a key of 0 marks a free slot
 * and NewKey hands out keys from a static counter starting at 1. SetValue allocates the array
 * lazily, stores only values that differ from the given default, reuses freed slots and grows the
 * array one slot at a time, while RemoveValue frees a slot by zeroing its key. Every lookup is a
 * linear scan through IndexOf. Clone copies entries slot by slot, Equals compares the used keys
 * and their values, and Render writes one stored value into a dynamic configuration object by
 * name.
 */
using System;

namespace Wisej.Web {
    /// <summary>
    /// Represents a collection of properties that are used in a <see cref='DataGridView'/>.
    /// </summary>
    /// <exclude/>
    internal class DataGridViewPropertyStore {

        /// <summary>
        /// NewKey pre-increments this counter, so the first key issued is 1 and 0 stays free to
        /// mark empty slots.
        /// </summary>
        static int keyCounter = 0;
        static int INITIAL_CAPACITY = 4;
        static int INCREASE_CAPACITY = 1;

        Entry[] values = null;

        /// <summary>
        /// A capacity of 0 or less leaves the array null until SetValue or SetCapacity allocates
        /// it.
        /// </summary>
        public DataGridViewPropertyStore(int capacity = 0) {
            if (capacity > 0)
                this.values = new Entry[capacity];
        }

        /// <summary>
        /// This is the array length, free slots included, not the number of stored properties;
        /// IsEmpty checks for used keys.
        /// </summary>
        public int Count {
            get {
                return this.values is null ? 0 : this.values.Length;
            }
        }

        /// <summary>
        /// The size must be at least the current length, or Array.Copy throws because the new array
        /// is too short.
        /// </summary>
        public void SetCapacity(int size) {

            if (this.values is null) {
                this.values = new Entry[size];
            }
            else {
                var newValues = new Entry[size];
                Array.Copy(this.values, newValues, this.values.Length);
                this.values = newValues;
            }
        }

        public bool HasValue(int key) {
            return (this.values != null && IndexOf(key) > -1);
        }

        /// <summary>
        /// The stored value is cast to T without a check, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        public T GetValue<T>(int key, T defaultValue = default(T)) {
            if (this.values != null) {
                int valuesCount = this.Count;
                if (valuesCount > 0) {
                    int index = IndexOf(key);
                    if (index > -1)
                        return (T)values[index].Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The callback runs only when the key is missing, so a costly default is built only on
        /// demand.
        /// </summary>
        public T GetValue<T>(int key, Func<T> defaultCallback) {

            if (this.values != null) {
                int valuesCount = this.Count;
                if (valuesCount > 0) {
                    int index = IndexOf(key);
                    if (index > -1)
                        return (T)values[index].Value;
                }
            }

            return defaultCallback is null ? default(T) : defaultCallback();
        }

        /// <summary>
        /// Returns true only when the store changed. For example, SetValue(k, 0) with default 0
        /// returns false without allocating on a new store, and removes k from an existing one.
        /// </summary>
        public bool SetValue<T>(int key, T value, T defaultValue = default(T)) {
            if (this.values is null) {

                if (object.Equals(value, defaultValue))
                    return false;

                // The other three entries default to Key 0, so they start out as free slots.
                this.values = new Entry[DataGridViewPropertyStore.INITIAL_CAPACITY];
                this.values[0].Key = key;
                this.values[0].Value = value;
            }
            else {

                // Setting the default removes the entry, so only non-default values take up slots.
                if (object.Equals(value, defaultValue))
                    return RemoveValue(key);

                int index = IndexOf(key);
                if (index > -1) {
                    if (object.Equals(this.values[index].Value, value))
                        return false;

                    this.values[index].Value = value;
                    return true;
                }

                // get the first free index.
                index = Array.FindIndex(this.values, (o) => { return o.Key == 0; });
                // With no free slot the array grows by one: a full 4-slot array becomes 5, and the
                // new entry goes at index 4.
                if (index < 0) {
                    // grow the array.
                    var curSize = this.values.Length;
                    var newValues = new Entry[curSize + DataGridViewPropertyStore.INCREASE_CAPACITY];
                    Array.Copy(this.values, newValues, this.values.Length);
                    this.values = newValues;
                    index = curSize;
                }

                this.values[index].Key = key;
                this.values[index].Value = value;
            }

            return true;
        }

        public bool RemoveValue(int key) {

            if (this.values is null)
                return false;

            int index = IndexOf(key);
            if (index < 0)
                return false;

            // The slot becomes free for reuse by SetValue; the array never shrinks.
            this.values[index].Key = 0;
            this.values[index].Value = null;

            return true;
        }

        /// <summary>
        /// Copies the keys and values list from the source store to this store.
        /// </summary>
        public void Clone(DataGridViewPropertyStore source) {

            // Any existing entries are dropped even when the source is empty.
            this.values = null;

            if (source.Count > 0) {
                // maintain the original capacity.
                this.values = new Entry[source.Count];

                // Every slot is copied, free ones included, so positions and capacity match the
                // source; values that are not ICloneable are shared by reference.
                for (int i = 0, count = source.Count; i < count; i++) {
                    var entry = source.values[i];

                    // clone if possible.                    
                    object value = entry.Value;
                    if (value is ICloneable)
                        value = ((ICloneable)value).Clone();

                    this.values[i].Key = entry.Key;
                    this.values[i].Value = value;
                }
            }
        }


        /// <summary>
        /// Renders a property fo the store.
        /// </summary>
        /// <typeparam name="T">The original property type.</typeparam>
        /// <param name="config">The configuration object where to write the property to.</param>
        /// <param name="name">The client-side name of the property to render.</param>
        /// <param name="key">The store key for the property to render.</param>
        /// <param name="filter">Optional filter that determines whether to render the property or not.</param>
        /// <param name="transform">Optional transform function that converts the property into a string value.</param>
        /// <returns>True if the property has been rendered into the configuration; otherwise false.</returns>
        internal bool Render<T>(object config, string name, int key, Func<T, bool> filter = null, Func<T, object> transform = null) {
            // Returns false when the key is missing, the stored value is null, or the filter
            // rejects it.
            if (this.values == null)
                return false;

            int index = IndexOf(key);
            if (index < 0)
                return false;

            object value = values[index].Value;
            if (value is null)
                return false;

            if (filter != null && filter((T)value) == false)
                return false;

            // The value, transformed or not, is then assigned through a dynamic string indexer, so
            // config must support one at runtime.
            if (transform != null)
                value = transform((T)value);

            (config as dynamic)[name] = value;
            return true;
        }

        /// <summary>
        /// A key of 0 matches the first free slot, so 0 cannot serve as a property key.
        /// </summary>
        private int IndexOf(int key) {
            if (this.values != null) {
                for (int i = 0, count = values.Length; i < count; i++) {
                    if (this.values[i].Key == key)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when there is no array or no slot holds a key above 0.
        /// </summary>
        public bool IsEmpty {
            get {
                if (this.Count == 0)
                    return true;

                for (int i = 0, count = values.Length; i < count; i++) {
                    if (this.values[i].Key > 0)
                        return false;
                }
                return true;
            }
        }

        public override bool Equals(object obj) {
            var s = obj as DataGridViewPropertyStore;
            if (s is null)
                return false;

            if (this.Count == 0 && s.Count == 0)
                return true;

            // A store with no array never equals one with an allocated array, even if all its
            // slots are free.
            if (this.Count == 0 || s.Count == 0)
                return false;

            // Walks the larger array and looks keys up in the other store, then checks that the
            // other store holds no extra keys; free slots with Key 0 are skipped.
            var arr1 = this.values.Length >= s.values.Length ? this.values : s.values;
            // p2 is the store with the shorter array (s when lengths tie), p1 is the other one,
            // and arr1 is p1's array.
            var p2 = this.values.Length < s.values.Length ? this : s;
            var p1 = p2 == this ? s : this;

            for (int i = 0; i < p2.values.Length; i++) {
                if (p2.values[i].Key != 0 && p1.HasValue(p2.values[i].Key) == false)
                    return false;
            }

            for (int i = 0; i < arr1.Length; i++) {
                var key = arr1[i].Key;
                var value = arr1[i].Value;

                if (key == 0)
                    continue;

                if (p2.HasValue(key) == false)
                    return false;

                // Values are compared with object.Equals, so reference types without their own
                // equality match only when they are the same instance.
                var value2 = p2.GetValue<object>(key);
                if (object.Equals(value, value2) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Each read returns a new key, so reading it twice yields two different keys.
        /// </summary>
        public static int NewKey {
            get {
                return ++DataGridViewPropertyStore.keyCounter;
            }
        }

        /// <summary>
        /// As a struct, entries live inline in the array, so new slots start with Key 0 and Value
        /// null; writes go through values[index] directly rather than through a copy.
        /// </summary>
        struct Entry {
            public int Key;
            public object Value;
        }
    }
}
