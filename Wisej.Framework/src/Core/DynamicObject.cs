using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Wisej.Core
{
	/// <summary>
	/// Represents a generic, strongly structured data object based on name and value pairs.
	/// </summary>
	[ApiCategory("General")]
	[TypeConverter(typeof(DynamicObjectConverter))]
	public sealed class DynamicObject : IDynamicMetaObjectProvider, ICloneable, IList<DynamicObject.Member>, ICollection<DynamicObject.Member>, IEnumerable<DynamicObject.Member>, IEnumerable, ISerializable, ICustomTypeDescriptor, INotifyPropertyChanged, IConvertible
	{
		#region Public structs

		// Represents a named value of a DynamicObject.
		public struct Member
		{
			// An empty Member.
			public static readonly Member Empty = new Member();

			// Creates a new instance with the specified name and value.
			internal Member(string name, object value)
			{
				Name = name;
				Value = value;
			}

			// Gets or sets the name of the property.
			public string Name;
			// Gets or sets the value of the property.
			public object Value;
		}

		#endregion

		#region MetaStore

		// Implements a name/value pair container with fast access for small collections.
		private class MetaStore : IEnumerable<Member>, IEnumerable, ICloneable
		{
			private int length;
			private Member[] members;

			// Initializes a new instance of the MetaStore class. Must resize to initialize the members.
			internal MetaStore()
				: this(1)
			{
			}

			// Initializes a new instance of the MetaStore class.
			internal MetaStore(int capacity)
			{
				EnsureCapacity(capacity);
			}

			// Initializes a new instance of the MetaStore class.
			internal MetaStore(MetaStore source)
			{
				if (source != null && source.length > 0)
				{
					// An empty or null source leaves members null here. The indexer setter then
					// allocates on the first write through EnsureCapacity.
					this.length = source.length;
					// The new store shares the source's array instead of copying it. Both stores
					// see writes to existing slots until one of them grows and reallocates.
					this.members = source.members;
				}
			}

			// Initializes and/or resizes the store.
			// NOTE: overallocating may cause out of memory conditions
			// as the store is allocated for each static control in the layout.
			private void EnsureCapacity(int capacity)
			{
				// The first allocation uses the exact capacity requested, with no extra headroom.
				if (members == null)
					members = new Member[capacity];
				else
				{
					// check if we need to resize.
					try
					{
						var l = members.Length;
						if (l < capacity)
						{
							var c = capacity;

							// Growth adds a smaller share as the store gets larger, so small
							// stores double and large ones grow by a quarter. For example, a
							// request for 5 allocates 10, 12 allocates 18, 48 allocates 64, and 96
							// allocates 120.
							if (capacity >= 96)
								c += (capacity / 4);
							else if (capacity >= 48)
								c += (capacity / 3);
							else if (capacity >= 12)
								c += (capacity / 2);
							else
								c += capacity;

							// Only the first l slots are copied. Slots beyond the old length stay
							// as default Members with null names.
							var newMembers = new Member[c];
							Array.Copy(members, newMembers, l);
							members = newMembers;
						}
					}
					catch { }
				}
			}

			// Get the number of properties in the store.
			internal int Length
			{
				get
				{
					return this.length;
				}
			}

			// Gets or sets a property by name.
			internal object this[string name]
			{
				get
				{
					try
					{
						var p = IndexOf(name);
						return p > -1 ? members[p].Value : null;
					}
					catch
					{
						return null;
					}
				}
				set
				{
					try
					{
						// Names are matched with an ordinal, case-sensitive comparison. "a" and
						// "A" are stored as two members.
						var p = IndexOf(name);
						if (p > -1)
							members[p].Value = value;
						else
						{
							// The append slot is taken before the resize. length is incremented
							// only after Name and Value are written, so a failure leaves the count
							// unchanged.
							p = this.length;
							EnsureCapacity(this.length + 1);
							members[p].Name = name;
							members[p].Value = value;
							this.length++;
						}
					}
					catch { }
				}
			}

			// Gets or sets a property by index.
			internal Member this[int position]
			{
				get
				{
					try
					{
						return members[position];
					}
					catch
					{
						return Member.Empty;
					}
				}
				set
				{
					try
					{
						members[position] = value;
					}
					catch { }
				}
			}

			// Returns the index of the member with the specified name.
			internal int IndexOf(string name)
			{
				if (members == null)
					return -1;

				try
				{
					for (int i = 0; i < this.length; i++)
					{
						if (String.Equals(members[i].Name, name, StringComparison.Ordinal))
							return i;
					}
				}
				catch { }
				return -1;
			}

			// Clears all the properties of the store.
			internal void Clear(bool keepCapacity)
			{
				// An empty store is left as is, even when it has spare capacity.
				if (this.length > 0)
				{
					if (members != null && keepCapacity)
					{
						// Keeping capacity means allocating a fresh array of the same size rather
						// than clearing in place. Any array shared with another store is left
						// untouched.
						var capacity = members.Length;
						members = null;
						EnsureCapacity(capacity);
					}
					else
						members = null;

					this.length = 0;
				}
			}

			// Eliminates all excess heap space from the underlying array.
			internal void TrimExcess()
			{
				if (members == null)
					return;

				try
				{
					// When length is zero, the array shrinks to an empty array rather than to
					// null.
					var capacity = members.Length - this.length;
					if (capacity > 0)
					{
						var c = this.length;
						var newMembers = new Member[c];
						if (c > 0)
							Array.Copy(members, newMembers, c);

						members = newMembers;
					}
				}
				catch { }
			}

			// Sorts the members by name
			internal void Sort()
			{
				if (members != null && length > 0)
				{
					lock (this)
					{
						// Names are compared with the invariant culture, not ordinally, so the
						// sort order can differ from the ordinal matching used by IndexOf.
						Array.Sort(members, 0, length, Comparer<Member>.Create((x, y) => string.Compare(x.Name, y.Name, StringComparison.InvariantCulture)));
					}
				}
			}

			// Removes a property from the store by name.
			internal bool Remove(string name)
			{
				var position = this.IndexOf(name);
				if (position < 0)
					return false;

				RemoveAt(position);
				return true;
			}

			// Removes a property from the store by position.
			internal void RemoveAt(int position)
			{
				try
				{
					var len = this.length - 1;
					// Members after the removed one shift down by one, which keeps their order.
					if (position < len)
						Array.Copy(members, position + 1, members, position, len - position);

					this.length--;
					// The vacated last slot is reset to Member.Empty. This drops its value
					// reference, and the enumerator treats its null name as the end.
					members[len] = Member.Empty;
				}
				catch { }
			}

			// Copies the meta store to an array.
			internal void CopyTo(Member[] array, int index)
			{
				Array.Copy(members, 0, array, index, length);
			}

			#region IEnumerable<Member>

			IEnumerator<Member> IEnumerable<Member>.GetEnumerator()
			{
				return new Enumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new Enumerator(this);
			}

			#endregion

			#region ICloneable

			// Returns a clone of this store.
			public MetaStore Clone()
			{
				var other = new MetaStore();
				other.length = this.length;
				// The clone's array is trimmed to the exact length. The next append grows it
				// through EnsureCapacity.
				other.members = new Member[this.length];
				if (members != null)
					Array.Copy(members, other.members, this.length);

				// Deep clone mutable objects.
				for (int i = 0; i < other.length; i++)
				{
					var member = other.members[i];
					// Strings and Fonts are kept by reference. Every other ICloneable value gets
					// its own copy, so editing the clone leaves the source untouched.
					if (member.Value is ICloneable && !(member.Value is string) && !(member.Value is Font))
					{
						other.members[i] = new Member(member.Name, ((ICloneable)member.Value).Clone());
					}
				}
				return other;
			}

			// Returns a clone of this store.
			object ICloneable.Clone()
			{
				return Clone();
			}

			#endregion

			// Provides an enumerator to enumerate the properties in the store.
			internal class Enumerator : IEnumerator<Member>, IDisposable
			{
				private int position = -1;
				private int max;
				private Member current;
				private MetaStore store;

				// Initializes a new instance of the Enumerator class.
				public Enumerator(MetaStore store)
				{
					this.position = -1;
					this.store = store;
					// The upper bound is fixed when the enumerator is created. Members added
					// during enumeration are not visited, and a null store yields nothing.
					this.max = (store != null ? store.length : 0) - 1;
				}

				// Gets the current member in the collection.
				public Member Current
				{
					get { return this.current; }
				}

				// Returns the current member in the collection.
				object IEnumerator.Current
				{
					get { return this.current; }
				}

				// Advances the collection by one position.
				public bool MoveNext()
				{
					if (this.position < this.max)
					{
						this.position++;
						if (this.position <= this.max)
						{
							this.current = store[position];
							// Enumeration stops at the first member whose name is null or empty,
							// even if later slots hold members.
							if (!String.IsNullOrEmpty(this.current.Name))
								return true;
						}
					}
					return false;
				}

				// Resets the enumerator in the first position (-1).
				public void Reset()
				{
					this.position = -1;
				}

				// Dispose the enumerator.
				void IDisposable.Dispose()
				{
					this.store = null;
				}
			}
		}

		#endregion

		#region MetaObject

		// Provides custom behavior of dynamic object.
		private class MetaDynamic : DynamicMetaObject
		{
			private UnaryExpression Self;

			static MemberTypes MemberTypes;
			static BindingFlags BindingFlags;
			static MetaDynamic()
			{
				DynamicObjectType = typeof(DynamicObject);
				MemberTypes = MemberTypes.Field | MemberTypes.Method | MemberTypes.Property;
				BindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				// The binders call these static methods through expression trees. Renaming them
				// breaks dynamic access, because the lookup returns null.
				SetMemberInternal = DynamicObjectType.GetMethod("SetMemberInternal", BindingFlags.Static | BindingFlags.NonPublic);
				GetMemberInternal = DynamicObjectType.GetMethod("GetMemberInternal", BindingFlags.Static | BindingFlags.NonPublic);
			}

			public MetaDynamic(Expression expression, DynamicObject value)
				: base(expression, BindingRestrictions.Empty, value)
			{
				// The dynamic expression is typed as object, so it is converted to DynamicObject
				// before it is passed to the static helpers.
				Self = Expression.Convert(Expression, DynamicObjectType);
			}

			static MethodInfo SetMemberInternal;
			static MethodInfo GetMemberInternal;

			public override IEnumerable<string> GetDynamicMemberNames()
			{
				return Value.Where(o => !String.IsNullOrEmpty(o.Name)).Select(o => o.Name);
			}

			// Gets the store value.
			public new DynamicObject Value
			{
				get
				{
					return (DynamicObject)base.Value;
				}
			}

			// Type of DynamicObject
			private static Type DynamicObjectType;

			// Gets the value of a DynamicObject property.
			public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
			{
				// If the member is defined in the DynamicObject class then
				// get the real value, otherwise query the store.
				// Ignore "Item" to avoid Visual Studio's Locals grid from hanging up.
				if (binder.Name != "Item" && DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
				{
					return binder.FallbackGetMember(this);
				}
				else
				{
					// The type restriction lets the runtime reuse this binding for any
					// DynamicObject at this call site.
					return new DynamicMetaObject(Expression.Call(GetMemberInternal, Self, Expression.Constant(binder.Name)), BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
				}
			}

			// Sets the value of a DynamicObject property.
			public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
			{
				// If the member is defined in the DynamicObject class then 
				// set the real value, otherwise add/update the value in the store.
				if (DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
				{
					return binder.FallbackSetMember(this, value);
				}
				else
				{
					// The value is boxed to object so that value types can be passed to
					// SetMemberInternal.
					return new DynamicMetaObject(Expression.Call(SetMemberInternal, Self, Expression.Constant(binder.Name), Expression.Convert(value.Expression, typeof(object))), BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
				}
			}

			// Gets the value of a DynamicObject call member.
			public override DynamicMetaObject BindInvokeMember(InvokeMemberBinder binder, DynamicMetaObject[] args)
			{
				// If invoking a member defined by the DynamicObject it calls back
				// to our TryInvokeMember method, otherwise query our store.
				if (DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
				{
					return binder.FallbackInvokeMember(this, args);
				}
				else
				{
					// A dynamic call to an undefined name invokes the delegate stored under that
					// name with the arguments.
					return new DynamicMetaObject(
						Expression.Call(
							Expression.Convert(Expression.Call(GetMemberInternal, Self, Expression.Constant(binder.Name)), typeof(Delegate)),
							typeof(Delegate).GetMethod("DynamicInvoke"),
							Expression.NewArrayInit(typeof(object), args.Select(a => Expression.Convert(a.Expression, typeof(object))))),
						BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
				}
			}
		}

		#endregion

		#region Members

		// the meta property store.
		MetaStore store;

		// Gets the numbers of properties in the DynamicObject.
		public int Count
		{
			get
			{
				return this.store != null ? this.store.Length : 0;
			}
		}

		// Clears the items in the dynamic object.
		public void Clear()
		{
			this.store?.Clear(false);
		}

		// Clears the items in the dynamic object.
		public void Clear(bool keepCapacity)
		{
			this.store?.Clear(keepCapacity);
		}

		// Eliminates all excess heap space from the underlying array.
		public void TrimExcess()
		{
			if (this.store != null)
				this.store.TrimExcess();
		}

		// Sorts the members by name
		public void Sort()
		{
			this.store?.Sort();
		}

		// Removes the member with the specified name.
		public DynamicObject Delete(string name)
		{
			this.store?.Remove(name);
			return this;
		}

		// Returns a clone of this DynamicObject.
		public DynamicObject Clone()
		{
			return new DynamicObject(this);
		}

		/// <summary>
		/// Copies the values from the source DynamicObject to this objectl.
		/// </summary>
		/// <param name="source"></param>
		public void CopyFrom(DynamicObject source)
		{
			if (source != null)
				this.store = source.store?.Clone();
		}

		#region Properties

		// Returns or sets the value of the specified field.
		public object this[string name]
		{
			get
			{
				return this.store?[name];
			}
			set
			{
				// The store is created lazily, with a double-checked lock, so only one thread
				// allocates it.
				if (this.store == null)
					lock (this)
					{
						if (this.store == null)
						{
							this.store = new MetaStore(1);
						}
					}

				this.store[name] = value;

				// PropertyChanged is raised on every assignment, even when the new value equals
				// the old one.
				Notify(name);
			}
		}

		// Notifies that a property has been changed.
		public void Notify(string name)
		{
			_propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		// Returns true if the specified property exists in the DynamicObject.
		public bool Contains(string name)
		{
			// With no store, the lifted comparison null > -1 is false.
			return this.store?.IndexOf(name) > -1;
		}

		// Gets the value of the specified field if defined, otherwise returns null;
		public bool TryGetValue(string name, out object value)
		{
			value = null;
			if (this.store != null)
			{
				int p = store.IndexOf(name);
				if (p < 0)
					return false;
				value = store[p].Value;
				return true;
			}
			return false;
		}

		// Returns true if the DynamicObject is empty.
		public bool IsEmpty
		{
			get
			{
				return (this.store?.Length ?? 0) == 0;
			}
		}

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DynamicObject class.
		/// </summary>
		public DynamicObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the DynamicObject class.
		/// </summary>
		/// <param name="capacity">Initial capacity in number of properties.</param>
		public DynamicObject(int capacity)
		{
			if (capacity > 0)
				this.store = new MetaStore(capacity);
		}

		/// <summary>
		/// Initializes a new instance of the DynamicObject class.
		/// </summary>
		/// <param name="source">Source DynamicObject to clone.</param>
		public DynamicObject(DynamicObject source)
		{
			if (source != null)
				this.store = source.store?.Clone();
		}

		#endregion

		#region IEnumerable

		// Returns an enumerator for the member properties.
		public IEnumerator<Member> GetEnumerator()
		{
			return new MetaStore.Enumerator(this.store);
		}

		#endregion

		#region Internal metods

		// Renames a property without changing the position or its value.
		internal bool Rename(string oldName, string newName)
		{
			if (this.store != null)
			{
				var p = store.IndexOf(oldName);
				if (p < 0)
					return false;

				// The new name is not checked against existing names.
				store[p] = new Member(newName, store[p].Value);
				return true;
			}
			return false;
		}

		// Moves a property up in the store without changing its value.
		internal bool MoveUp(string name)
		{
			if (this.store != null)
			{
				var p = store.IndexOf(name);
				// Index 0 cannot move up, and a missing name returns -1. Both cases return false.
				if (p < 1)
					return false;

				var t = store[p - 1];
				store[p - 1] = store[p];
				store[p] = t;

				return true;
			}
			return false;
		}

		// Moves a property down in the store without changing its value.
		internal bool MoveDown(string name)
		{
			if (this.store != null)
			{
				var p = store.IndexOf(name);
				// The last member cannot move down.
				if (p < 0 || p == this.Count - 1)
					return false;

				var t = store[p + 1];
				store[p + 1] = store[p];
				store[p] = t;

				return true;
			}
			return false;
		}

		#endregion

		#region IList<T>

		/// <summary>
		/// The explicit IList members use the store directly, so they throw on an object that has
		/// never had a value set.
		/// </summary>
		Member IList<Member>.this[int index]
		{
			get
			{
				return this.store[index];
			}
			set
			{
				this.store[index] = value;
			}
		}

		bool ICollection<Member>.IsReadOnly
		{
			get { return false; }
		}

		int IList<Member>.IndexOf(Member item)
		{
			return this.store.IndexOf(item.Name);
		}

		void IList<Member>.Insert(int index, Member item)
		{
			throw new NotSupportedException();
		}

		void IList<Member>.RemoveAt(int index)
		{
			this.store.RemoveAt(index);
		}

		#endregion

		#region ICollection<T>

		void ICollection<Member>.Add(Member item)
		{
			// Add goes through the indexer. An existing name is overwritten and a change
			// notification is raised.
			this[item.Name] = item.Value;
		}

		bool ICollection<Member>.Contains(Member item)
		{
			return this.store.IndexOf(item.Name) > -1;
		}

		void ICollection<Member>.CopyTo(Member[] array, int index)
		{
			this.store.CopyTo(array, index);
		}

		bool ICollection<Member>.Remove(Member item)
		{
			var p = this.store.IndexOf(item.Name);
			if (p < 0)
				return false;

			this.store.RemoveAt(p);
			return true;
		}

		#endregion

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new MetaStore.Enumerator(this.store);
		}

		#endregion

		#region Diff

		// Merges the specified DynamicObject with this one.
		internal object Merge(DynamicObject source)
		{
			if (source == null)
				return this;

			if (source != null)
			{
				// Values from the source overwrite same-named values here. Members that exist only
				// in this object are kept.
				foreach (Member m in source)
				{
					this[m.Name] = m.Value;
				}
			}
			return this;
		}

		/// <summary>
		/// Compares this DynamicObject with the specified object, clones any property that is different 
		/// and returns a DynamicObject with only the values that changed.
		/// </summary>
		/// <param name="original"></param>
		public object Diff(DynamicObject original)
		{
			// With no original, the result is a full copy rather than a diff.
			if (original == null)
				return Clone();

			var result = new DynamicObject(original.Count);

			foreach (Member m in this)
			{
				object o = null;
				var value = m.Value;

				// A member missing from the original is reported only when its value is non-null.
				if (!original.TryGetValue(m.Name, out o))
				{
					if (value != null)
					{
						result[m.Name] = value;
					}

					continue;
				}

				if (!ObjectEquals(value, o))
				{
					if (value == null)
					{
						// A value that became null is reported explicitly as null.
						result[m.Name] = null;
						continue;
					}

					var type = value.GetType();
					// Value types and strings are reported as is, without cloning.
					if (type.IsPrimitive || type.IsValueType || type == typeof(string))
					{
						result[m.Name] = value;
						continue;
					}

					if (value is DynamicObject)
					{
						// Nested objects contribute only their own changed members. A null nested
						// diff means no change, so the member is omitted.
						var diff = ((DynamicObject)value).Diff(o as DynamicObject);
						if (diff != null)
							result[m.Name] = diff;

						continue;
					}

					var e = value as IEnumerable;
					if (e != null)
					{
						// A collection is reported whole when any element differs. It is not
						// diffed element by element.
						if (IsDifferent(e, o as IEnumerable))
							result[m.Name] = value;

						continue;
					}

					if (IsDifferent(value, o))
						result[m.Name] = value;
				}
			}

			result.TrimExcess();

			// Null means nothing changed, so callers must handle null as well as a DynamicObject.
			return result.Count == 0 ? null : result;
		}

		// Returns true if obj1 and obj2 contain the same average of properties.
		internal bool IsEqual(DynamicObject original)
		{
			if (original == null)
				return false;

			// The same count plus a lookup for every name in this object means both hold the same
			// set of names.
			if (this.Count != original.Count)
				return false;

			foreach (Member m in this)
			{
				object o = null;
				var value = m.Value;

				if (!original.TryGetValue(m.Name, out o))
					return false;

				if (!ObjectEquals(value, o))
				{
					if (value == null)
						return false;

					var type = value.GetType();
					if (type.IsPrimitive || type.IsValueType || type == typeof(string))
						return false;

					if (value is IEnumerable)
					{
						if (IsDifferent((IEnumerable)value, o as IEnumerable))
							return false;

						continue;
					}

					if (IsDifferent(value, o))
						return false;
				}
			}

			return true;
		}

		// Compares two objects including Colors.
		private static bool ObjectEquals(object obj1, object obj2)
		{
			// Colors are compared with the == operator. Two Colors that Object.Equals treats as
			// different can still count as equal here.
			if (obj1 is Color c1 && obj2 is Color c2)
				return c1 == c2;

			return Object.Equals(obj1, obj2);
		}

		// Returns true if the two properties are different.
		private bool IsDifferent(Member member1, Member member2)
		{
			// check the name first.
			if (member1.Name != member2.Name)
				return true;

			return ObjectEquals(member1.Value, member2.Value) == false;
		}

		// Returns true if the collections have different element count 
		// or one element if different from its counter part.
		private bool IsDifferent(IEnumerable obj1, IEnumerable obj2)
		{
			if (obj1 == null || obj2 == null)
				return obj1 != obj2;

			var e1 = obj1.GetEnumerator();
			var e2 = obj2.GetEnumerator();

			if (e1 == null || e2 == null)
				return e1 != e2;

			// check if we've got a count.
			var c1 = obj1 as ICollection;
			// Collections that expose a count are rejected on a count mismatch before any
			// enumeration.
			if (c1 != null)
			{
				var c2 = obj2 as ICollection;
				if (c2 != null)
				{
					// return true if they have different counts.
					if (c1.Count != c2.Count)
						return true;
				}
			}
			try
			{
				while (e1.MoveNext())
				{
					if (e2.MoveNext())
					{
						// Elements are compared pairwise in enumeration order, so the same items
						// in a different order count as different.
						if (IsDifferent(e1.Current, e2.Current))
							return true;
					}
					else
						return true;
				}

				// lists aren't the same of one another is longer.
				if (e2.MoveNext())
					return true;
			}
			catch (Exception ex)
			{
				// An exception thrown during enumeration is logged, and the collections are
				// treated as equal.
				LogManager.Log(ex);
			}
			return false;
		}

		// Returns true if the two objects are different.
		private bool IsDifferent(object obj1, object obj2)
		{
			// Check for null first.
			if (obj1 == null || obj2 == null)
				return (obj1 != obj2);

			var type = obj1.GetType();
			// Objects of different runtime types are always different, even when their values
			// match.
			if (type != obj2.GetType())
				return true;

			if (type.IsPrimitive || type == typeof(string))
				return ObjectEquals(obj1, obj2) == false;

			// This check has to come before the IsValueType check, because Member is a struct.
			// Members are compared by name and value, not by field reflection.
			if (type == typeof(Member))
				return IsDifferent((Member)obj1, (Member)obj2);

			if (type.IsValueType)
				return ObjectEquals(obj1, obj2) == false;

			if (obj1 is DynamicObject obj)
				return obj.Diff(obj2 as DynamicObject) != null;

			var e = obj1 as IEnumerable;
			if (e != null)
				return IsDifferent(e, obj2 as IEnumerable);

			// if it's a wisej object compare by ids (the object instance is unchanged).
			var wc = obj1 as IWisejComponent;
			// Components are compared by Id only, and their state is not inspected. obj2 has
			// already been shown to be the same type.
			if (wc != null)
				return wc.Id != ((IWisejComponent)obj2).Id;

			// return true if only one field is different.
			foreach (FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var fv1 = fi.GetValue(obj1);
				var fv2 = fi.GetValue(obj2);

				if (IsDifferent(fv1, fv2))
					return true;
			}

			// return true if only one property is different.
			foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// Indexed properties throw here because no index is passed. A getter that throws
				// also escapes.
				var pv1 = pi.GetValue(obj1, null);
				var pv2 = pi.GetValue(obj2, null);

				if (IsDifferent(pv1, pv2))
					return true;
			}

			return false;
		}

		#endregion

		#region ICloneable

		// Clones this DynamicObject into a new one.
		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region Overrides

		// Returns a JSON representation of the object.
		public override string ToString()
		{
			// ToString returns camel-case JSON, which is also what the binary serializer stores.
			return WisejSerializer.Serialize(this, WisejSerializerOptions.CamelCase);
		}

		/// <summary>
		/// Serializes the object to a JSON definition.
		/// </summary>
		/// <param name="formatted"></param>
		public string ToJSON(bool formatted = true)
		{
			return WisejSerializer.Serialize(this, formatted ? WisejSerializerOptions.Formatted : WisejSerializerOptions.None);
		}

		/// <summary>
		/// Serializes the object to a JSON definition.
		/// </summary>
		/// <param name="options"></param>
		public string ToJSON(WisejSerializerOptions options)
		{
			return WisejSerializer.Serialize(this, options);
		}

		// Performs a deep value comparison.
		public override bool Equals(object obj)
		{
			return IsEqual(obj as DynamicObject);
		}

		// Calculates the hashcode of the object.
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region INotifyPropertyChanged

		// Notifies when a property changes.
		private PropertyChangedEventHandler _propertyChanged;

		// Notifies that a property has been changed.
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}

		#endregion

		// Gets the value of the specified member.
		internal static object GetMemberInternal(DynamicObject target, string name)
		{
			var v = target[name];
			return v;
		}

		// Sets the specified member to the specified value.
		internal static object SetMemberInternal(DynamicObject target, string name, object value)
		{
			target[name] = value;
			return value;
		}

		#region IDynamicMetaObjectProvider

		// Provides the implementation for operations that access object properties by name.
		DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
		{
			return new MetaDynamic(parameter, this);
		}

		#endregion

		#region ISerializable

		// Deserializes an DynamicObject.
		private DynamicObject(SerializationInfo info, StreamingContext context)
		{
			var es = info.GetEnumerator();

			while (es.MoveNext())
			{
				var entry = es.Current;
				// Only the first "JSON" entry is read, and all other entries are ignored. An
				// object serialized while empty has no entry and comes back with a null store.
				if (entry.Name == "JSON")
				{
					// just copy the store directly.
					// don'r invoke any methods to raise events,
					// or worse of all, JavaScript executions.
					var o = (DynamicObject)WisejSerializer.Parse((string)entry.Value);
					// The store is taken over directly, so no indexer is called and no
					// PropertyChanged is raised.
					this.store = new MetaStore(o.store);
					return;
				}
			}
		}

		// Serializes this object.
		[System.Security.SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// never serialize null objects or empty objects.
			if (!this.IsEmpty)
			{
				// An empty object adds nothing, so deserialization produces an object without a
				// store.
				info.AddValue("JSON", ToString());
			}
		}

		#endregion

		#region ICustomTypeDescriptor

		// Gets the attributes for the collection.
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			// Passing true skips this custom descriptor, so the default type information is
			// returned without recursing into this class.
			return TypeDescriptor.GetAttributes(this, true);
		}

		// Gets the class name for this instance of a type.
		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		// Gets the name for this instance of a type.
		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		// Gets the type converter for this instance of a type.
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		// Gets the default event for this instance of a type.
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		// Gets the default property for this instance of a type.
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		// Gets the editor for this instance of a type.
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		// Gets the events for this instance of a component.
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		// Gets the events for this instance of a type.
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		// Internal descriptor used to read and write values into the store in design mode.
		internal class DynamicPropertyDescriptor : PropertyDescriptor
		{
			private DynamicObject owner;

			public DynamicPropertyDescriptor(DynamicObject owner, string name, Attribute[] attributes)
				: base(name, attributes)
			{
				this.owner = owner;
			}

			public override bool CanResetValue(object component)
			{
				return true;
			}

			public override Type ComponentType
			{
				get
				{
					return this.owner.GetType();
				}
			}

			public override object GetValue(object component)
			{
				var obj = component as DynamicObject;
				return obj?[this.Name];
			}

			public override bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public override Type PropertyType
			{
				// The type comes from the current value, so it can change after every set. A null
				// value reports object.
				get { return (this.owner[this.Name])?.GetType() ?? typeof(object); }
			}

			public override void ResetValue(object component)
			{
				// Reset sets the member to null rather than removing it.
				var obj = component as DynamicObject;
				if (obj != null)
					obj[this.Name] = null;
			}

			public override void SetValue(object component, object value)
			{
				var obj = component as DynamicObject;
				if (obj != null)
					obj[this.Name] = value;
			}

			public override bool ShouldSerializeValue(object component)
			{
				return true;
			}
		}

		/// <summary>
		/// The attribute filter is ignored, and every member is returned.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => ((ICustomTypeDescriptor)this).GetProperties();

		// Gets the properties for this instance of a type.
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			if (this.store != null && this.store.Length > 0)
			{
				var browsable = new System.ComponentModel.BrowsableAttribute[] { System.ComponentModel.BrowsableAttribute.Yes };
				// One browsable descriptor is created per stored member, in store order, so
				// property grids show the members as properties.
				var props = new DynamicPropertyDescriptor[this.store.Length];

				for (int i = 0; i < this.store.Length; i++)
					props[i] = new DynamicPropertyDescriptor(this, this.store[i].Name, browsable);

				return new PropertyDescriptorCollection(props);
			}

			return new PropertyDescriptorCollection(null);
		}

		// Gets the owner object for the specified property.
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor prop)
		{
			return this;
		}

		#endregion

		#region IConvertible

		// Returns the type code of the object.
		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		// Converts to bool or throws an exception. 
		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to char or throws an exception. 
		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to sbyte or throws an exception. 
		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to byte or throws an exception. 
		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to short or throws an exception. 
		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to ushort or throws an exception. 
		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to int or throws an exception. 
		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to uint or throws an exception. 
		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to long or throws an exception. 
		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to ulong or throws an exception. 
		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to float or throws an exception. 
		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to double or throws an exception. 
		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to decimal or throws an exception. 
		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to DateTime or throws an exception. 
		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new System.InvalidCastException();
		}

		// Converts to string or throws an exception.
		string IConvertible.ToString(IFormatProvider provider)
		{
			return ToString();
		}

		// Converts to the specified type or throws an exception.
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == null)
				throw new ArgumentNullException("conversionType");

			if (conversionType == this.GetType())
				return this;

			if (conversionType == typeof(object))
				return this;

			// Try to convert between JS objects and .NET objects.
			try
			{
				// Conversion needs a public parameterless constructor. Any failure while creating
				// or filling the object surfaces as InvalidCastException.
				var target = Activator.CreateInstance(conversionType);
				WriteObject(target, this);

				return target;
			}
			catch { }

			throw new InvalidCastException();
		}

		// Write the properties of the source object into the destination object.
		private void WriteObject(object target, DynamicObject source)
		{
			var type = target.GetType();

			foreach (var member in source)
			{
				// find the source field or property.
				var mi = type.GetMember(member.Name);

				// The first match is used. A member name with no field or property on the target
				// throws, which ToType turns into InvalidCastException.
				var field = mi[0] as FieldInfo;
				var property = mi[0] as PropertyInfo;

				var obj = member.Value as DynamicObject;
				if (obj != null)
				{
					// it's another instance of a DynamicObject.
					// create a new instance of the object and invoke the method recursively.
					var fieldType = field?.FieldType ?? property.PropertyType;
					var targetObject = Activator.CreateInstance(fieldType);
					WriteObject(targetObject, obj);

					if (field != null)
						field.SetValue(target, targetObject);
					else
						property.SetValue(target, targetObject);
				}
				else if (field != null)
					field.SetValue(target, member.Value);
				else
					property.SetValue(target, member.Value);
			}
		}

		#endregion
	}
}
