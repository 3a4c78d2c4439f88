using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Threading;

namespace Wisej.Core
{
	/// <summary>
	/// Allows to add dynamic properties at runtime.
	/// </summary>
	[TypeConverter(typeof(DynamicObjectConverter))]
	public sealed class DynamicObject :
		IDynamicMetaObjectProvider, ICloneable, IList<DynamicObject.Member>, ISerializable, ICustomTypeDescriptor, INotifyPropertyChanged, IConvertible
	{
		/// <summary>
		/// DynamicObject internal member collection.
		/// </summary>
		/// <remarks>
		/// Not thread safe by design.
		/// </remarks>
		private MetaStore store = null;

		#region Constructors

		/// <summary>
		/// Creates a new empty DynamicObject.
		/// </summary>
		public DynamicObject()
		{
		}

		/// <summary>
		/// Creates a new empty DynamicObject.
		/// </summary>
		/// <remarks>
		/// By setting the optimum capacity it's possible to improve performance at start.
		/// </remarks>
		public DynamicObject(int capacity)
		{
			// A capacity of zero or less leaves store null until the first set.
			if (capacity > 0)
				store = new MetaStore(capacity);
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="source"></param>
		public DynamicObject(DynamicObject source)
		{
			if (source != null)
				store = new MetaStore(source.store);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Guesses date time values and converts them to DateTime.
		/// </summary>
		/// <remarks>
		/// All dates in JSON messages are UTC. 
		/// </remarks>
		private static object ParseDate(object value)
		{
			if (value is string && ((string)value).Length > 8 && ((string)value)[((string)value).Length - 1] == 'Z')
			{
				DateTime date;
				if (DateTime.TryParse((string)value, out date))
					return date;
			}
			return value;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Removes a dynamic member.
		/// </summary>
		/// <param name="name"></param>
		public DynamicObject Delete(string name)
		{
			// A missing name is ignored. No PropertyChanged is raised, and the object is returned
			// for chaining.
			store?.Remove(name);
			return this;
		}

		/// <summary>
		/// Gets the number of dynamic properties defined.
		/// </summary>
		public int Count 
		{
			get { return store?.Length ?? 0; }
		}

		/// <summary>
		/// Removes all members.
		/// </summary>
		public void Clear()
		{
			store?.Clear();
		}

		/// <summary>
		/// Trims the store of all empty slots.
		/// </summary>
		/// <remarks>
		/// This call should be made after the object has been created and modificed for the last time. After TrimExcess() the
		/// object allocates only the necessary memory.
		/// </remarks>
		public void TrimExcess()
		{
			if (store != null)
			{
				store.TrimExcess();
				// Nested DynamicObject values are trimmed as well.
				foreach (var member in store)
				{
					var child = member.Value as DynamicObject;
					if (child != null)
						child.TrimExcess();
				}
			}
		}

		/// <summary>
		/// Sorts the members alphabetically.
		/// </summary>
		public void Sort()
		{
			store?.Sort();
		}

		/// <summary>
		/// Creats a deep copy of the current DynamicObject.
		/// </summary>
		/// <returns></returns>
		public DynamicObject Clone()
		{
			return new DynamicObject(this);
		}

		/// <summary>
		/// Gets or sets the value for a dynamic member.
		/// </summary>
		public object this[string name]
		{
			get
			{
				return store?[name];
			}
			set
			{
				if (store == null)
					Interlocked.CompareExchange(ref store, new MetaStore(1), null);

				store[name] = value;
				// PropertyChanged is raised on every set, for new members and for unchanged values
				// alike.
				this.Notify(name);
			}
		}

		/// <summary>
		/// Notifies that a member has changed.
		/// </summary>
		/// <param name="name">Name of the member that changed.</param>
		public void Notify(string name)
		{
			this._propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Gets a value indicating whether a member exists.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool Contains(string name)
		{
			return (store?.IndexOf(name) ?? -1) > -1;
		}

		/// <summary>
		/// Gets the value of a member.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool TryGetValue(string name, out object value)
		{
			value = null;
			if(store != null)
			{
				var pos = store.IndexOf(name);
				if (pos < 0)
					return false;

				value = store[pos].Value;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets a value indicating whether this DynamicObject is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return (store?.Length ?? 0) == 0; }
		}

		/// <summary>
		/// Returns a typed Enumerator that iterates members during a foreach.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<Member> GetEnumerator()
		{
			return new MetaStore.Enumerator(store);
		}

		/// <summary>
		/// Renames a member.
		/// </summary>
		/// <param name="oldNname">Name of the member to rename.</param>
		/// <param name="newName">New member name.</param>
		/// <returns></returns>
		internal bool Rename(string oldNname, string newName)
		{
			if (store != null)
			{
				var pos = store.IndexOf(oldNname);
				if (pos < 0)
					return false;

				// The member keeps its position and value. newName is not checked against existing
				// names.
				store[pos] = new Member(newName, store[pos].Value);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves up the member with the given name.
		/// </summary>
		/// <param name="name">Name of the member to move up.</param>
		/// <returns></returns>
		internal bool MoveUp(string name)
		{
			if (store != null)
			{
				var pos = store.IndexOf(name);
				// A result below 1 covers both a missing name (-1) and a member already first (0).
				if (pos < 1)
					return false;

				var tmp = store[pos - 1];
				store[pos - 1] = store[pos];
				store[pos] = tmp;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves down the member with the given name.
		/// </summary>
		/// <param name="name">Name of the member to move down.</param>
		/// <returns></returns>
		internal bool MoveDown(string name)
		{
			if (store != null)
			{
				var pos = store.IndexOf(name);
				// Count - 1 is the last position, so the last member cannot move down.
				if (pos < 0 || pos == Count - 1)
					return false;

				var tmp = store[pos + 1];
				store[pos + 1] = store[pos];
				store[pos] = tmp;

				return true;
			}
			return false;
		}

		#endregion

		#region IList<Member>

		/// <summary>
		/// These explicit members use store directly, so they need at least one earlier write to
		/// the object.
		/// </summary>
		Member IList<Member>.this[int index]
		{
			get
			{
				return store[index];
			}
			set
			{
				// Writing by position skips PropertyChanged and the name lookup, so it can place
				// any name.
				store[index] = value;
			}
		}

		bool ICollection<Member>.IsReadOnly { get { return false; } }

		int IList<Member>.IndexOf(Member item)
		{
			return store.IndexOf(item.Name);
		}

		void IList<Member>.Insert(int index, Member item)
		{
			// Positions are changed only through Add, MoveUp and MoveDown.
			throw new System.NotSupportedException();
		}

		void IList<Member>.RemoveAt(int index)
		{
			store.RemoveAt(index);
		}

		void ICollection<Member>.Add(Member item)
		{
			// Goes through the indexer, so an existing name is overwritten and PropertyChanged is
			// raised.
			this[item.Name] = item.Value;
		}

		bool ICollection<Member>.Contains(Member item)
		{
			return (store.IndexOf(item.Name) > -1);
		}

		void ICollection<Member>.CopyTo(Member[] array, int index)
		{
			store.CopyTo(array, index);
		}

		bool ICollection<Member>.Remove(Member item)
		{
			var position = store.IndexOf(item.Name);
			if (position < 0)
				return false;

			store.RemoveAt(position);

			return true;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new MetaStore.Enumerator(store);
		}

		#endregion

		#region Merge/Diff Methods

		/// <summary>
		/// Merges the <paramref name="source"/> into this DynamicObject.
		/// </summary>
		internal object Merge(DynamicObject source)
		{
			if (source == null)
				return this;

			if (source != null)
			{
				// Each member goes through the indexer, so each one raises PropertyChanged and
				// nested values are shared, not copied.
				foreach (var member in source)
				{
					// add or update the member, always.
					this[member.Name] = member.Value;
				}
			}

			return this;
		}

		/// <summary>
		/// Calculates the differences from the <paramref name="original"/> object and returns a new one containing only the modified members.
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		internal object Diff(DynamicObject original)
		{
			if (original == null)
				return this.Clone();

			// Sized for the worst case and trimmed afterwards.
			var diff = new DynamicObject(original.Count);

			foreach (var member in this)
			{
				object originalValue = null;
				object currentValue = member.Value;

				// A member missing from the original is reported only when it is not null. Members
				// that exist only in the original are never reported, because only this object's
				// members are visited.
				if (!original.TryGetValue(member.Name, out originalValue))
				{
					if (currentValue != null)
						diff[member.Name] = currentValue;

					continue;
				}

				// Equal values and two nulls are skipped before any type inspection.
				if (ObjectEquals(currentValue, originalValue))
					continue;

				// structured objects or vector of objects.

				if (currentValue == null)
				{
					// A value that became null is recorded as an explicit null so the change is
					// kept.
					diff[member.Name] = null;
					continue;
				}

				var currentType = currentValue.GetType();

				// Value types and strings have already failed ObjectEquals, so they are changed.
				if (currentType.IsPrimitive || currentType.IsValueType || currentType == typeof(string))
				{
					diff[member.Name] = currentValue;
					continue;
				}

				// compare the collections by hand.
				var currentCollection = currentValue as System.Collections.ICollection;
				if (currentCollection != null)
				{
					if (IsDifferent(currentCollection, originalValue as System.Collections.ICollection))
						diff[member.Name] = currentValue;
					continue;
				}

				// compare the enumerables by hand.
				var currentEnumerable = currentValue as System.Collections.IEnumerable;
				if (currentEnumerable != null)
				{
					if (IsDifferent(currentEnumerable, originalValue as System.Collections.IEnumerable))
						diff[member.Name] = currentValue;
					continue;
				}

				// compare the objects by hand.
				if (IsDifferent(currentValue, originalValue))
					diff[member.Name] = currentValue;
			}

			diff.TrimExcess();

			// Returns null rather than an empty object when nothing changed. IsDifferent on nested
			// DynamicObject values relies on this null.
			if (diff.Count == 0)
				return null;

			return diff;
		}

		/// <summary>
		/// Verifies whether the given <paramref name="original"/> is equal.
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		internal bool IsEqual(DynamicObject original)
		{
			// The count check first means members that exist only in the original still make the
			// objects unequal, even though the loop only visits this object's members.
			if (original == null)
				return false;

			// if the number of members is different, they are different.
			if (this.Count != original.Count)
				return false;

			foreach (var member in this)
			{
				object originalValue = null;
				object currentValue = member.Value;

				// if the member doesn't exist in source.
				if (!original.TryGetValue(member.Name, out originalValue))
					return false;

				// if it's the same object or value, it's equal.
				if (ObjectEquals(currentValue, originalValue))
					continue;

				if (currentValue == null)
					return false;

				System.Type currentType = currentValue.GetType();

				// if the value is primitive or value type, then they are already different, because the value is not equal.
				if (currentType.IsPrimitive || currentType.IsValueType || currentType == typeof(string))
					return false;

				// compare the collections by hand.
				if (currentValue is System.Collections.ICollection)
				{
					if (IsDifferent((System.Collections.ICollection)currentValue, originalValue as System.Collections.ICollection))
						return false;

					continue;
				}

				// compare the objects by hand.
				if (IsDifferent(currentValue, originalValue))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Properly compares the DynamicObject values.
		/// </summary>
		private static bool ObjectEquals(object obj1, object obj2)
		{
			// Color values use Color's equality operator. Everything else uses object.Equals,
			// which also treats two nulls as equal.
			if (obj1 is Color && obj2 is Color)
				return ((Color)obj1) == ((Color)obj2);

			return object.Equals(obj1, obj2);
		}

		/// <summary>
		/// Recursively compares two collections.
		/// </summary>
		private bool IsDifferent(System.Collections.ICollection coll1, System.Collections.ICollection coll2)
		{
			// Two nulls are equal. One null against a value is different.
			if (coll1 == null || coll2 == null)
				return !(coll1 == coll2);

			// Unequal counts decide the result before any enumeration.
			if (coll1.Count != coll2.Count)
				return true;

			var enm1 = coll1.GetEnumerator();
			var enm2 = coll2.GetEnumerator();

			if (enm1 == null || enm2 == null)
				return !(enm1 == enm2);

			// An exception while enumerating is logged, and the collections then count as equal.
			try
			{
				while (enm1.MoveNext() && enm2.MoveNext())
				{
					if (IsDifferent(enm1.Current, enm2.Current))
						return true;
				}
			}
			catch (System.Exception err)
			{
				// it may be a collection without an enumerator.
				LogManager.Log(err);
			}

			return false;
		}

		/// <summary>
		/// Compares two members for difference.
		/// </summary>
		private bool IsDifferent(Member member1, Member member2)
		{
			if (member1.Name != member2.Name)
				return true;

			if (ObjectEquals(member1.Value, member2.Value))
				return false;

			return true;
		}

		/// <summary>
		/// Recursively compares two enumerables.
		/// </summary>
		private bool IsDifferent(System.Collections.IEnumerable coll1, System.Collections.IEnumerable coll2)
		{
			if (coll1 == null || coll2 == null)
				return !(coll1 == coll2);

			var enm1 = coll1.GetEnumerator();
			var enm2 = coll2.GetEnumerator();

			if (enm1 == null || enm2 == null)
				return !(enm1 == enm2);

			// one side could be greater than the other.
			try
			{
				while (enm1.MoveNext() && enm2.MoveNext())
				{
					if (IsDifferent(enm1.Current, enm2.Current))
						return true;
				}
			}
			catch (System.Exception err)
			{
				LogManager.Log(err);
			}

			// compare if one has more elements.
			try
			{
				// handle ObjectDisposedException as if they don't support IEnumerator (because they don't)
				if (enm1.MoveNext() || enm2.MoveNext())
					return true;
			}
			catch
			{
			}

			// Reached when all compared elements matched or enumeration threw.
			return false;
		}

		/// <summary>
		/// Compares two objects for difference.
		/// </summary>
		private bool IsDifferent(object obj1, object obj2)
		{
			if (obj1 == null || obj2 == null)
				return !(obj1 == obj2);

			var type = obj1.GetType(); // the original object type.
			// Different runtime types always differ, so a boxed int 1 and a boxed long 1 are
			// different.
			if (type != obj2.GetType())
				return true;

			if (type.IsPrimitive || type == typeof(string))
				return !ObjectEquals(obj1, obj2);

			// Member must be tested before the general value-type branch so that names are
			// compared and values go through ObjectEquals.
			if (type == typeof(Member))
				return IsDifferent((Member)obj1, (Member)obj2);

			if (type.IsValueType)
				return !ObjectEquals(obj1, obj2);

			var dyObj1 = obj1 as DynamicObject;
			// Nested DynamicObject values are compared through Diff, which returns null when
			// nothing changed.
			if (dyObj1 != null)
				return (bool)(dyObj1.Diff(obj2 as DynamicObject) != null);

			// compare the collections by hand.
			var collObj1 = obj1 as System.Collections.ICollection;
			if (collObj1 != null)
				return IsDifferent(collObj1, obj2 as System.Collections.ICollection);

			// compare the enumerables by hand.
			var enumObj1 = obj1 as System.Collections.IEnumerable;
			if (enumObj1 != null)
				return IsDifferent(enumObj1, obj2 as System.Collections.IEnumerable);

			var wdObj1 = obj1 as IWisejComponent;
			// Components are compared only by Id. The cast cannot fail because both types are
			// already equal.
			if (wdObj1 != null)
				return wdObj1.Id != ((IWisejComponent)obj2).Id;

			// compare the public fields.
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				var value1 = field.GetValue(obj1);
				var value2 = field.GetValue(obj2);
				if (IsDifferent(value1, value2))
					return true;
			}

			// compare the public properties.
			foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				var value1 = property.GetValue(obj1);
				var value2 = property.GetValue(obj2);
				if (IsDifferent(value1, value2))
					return true;
			}


			return false;
		}


		#endregion

		#region Object Overrides

		/// <summary>
		/// Dumps the members to a JSON DynamicObject.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// GetObjectData and IConvertible.ToString both depend on this JSON form.
			return WisejSerializer.Serialize(this, WisejSerializerOptions.CamelCase);
		}

		/// <summary>
		/// Compares this object with the specified one.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return IsEqual(obj as DynamicObject);
		}

		/// <summary>
		/// Returns the hash code for this DynamicObject, which is useless because members can be added dynamically, but it's here
		/// for completeness.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Uses the reference hash, not the members, so equal objects can hash differently.
			return base.GetHashCode();
		}

		/// <summary>
		/// Explicit implementation of ICloneable.Clone.
		/// </summary>
		/// <returns></returns>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

		#region Events

		private PropertyChangedEventHandler _propertyChanged;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}

		#endregion

		#region DynamicMetaObject

		/// <summary>
		/// Non-inlined methods to reduce assembly size.
		/// </summary>
		internal static object GetMemberInternal(DynamicObject target, string name)
		{
			var value = target[name];
			return value;
		}

		/// <summary>
		/// Non-inlined methods to reduce assembly size.
		/// </summary>
		internal static object SetMemberInternal(DynamicObject target, string name, object value)
		{
			target[name] = value;
			return value;
		}

		/// <summary>
		/// Gets the dynamic meta object used during the binding process.
		/// </summary>
		DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
		{
			return new MetaDynamic(parameter, this);
		}

		/// <summary>
		/// Meta class used during the binding.
		/// </summary>
		private class MetaDynamic : DynamicMetaObject
		{
			/// <summary>
			/// Reference this object.
			/// </summary>
			private UnaryExpression Self;

			private static MethodInfo SetMemberInternal;
			private static MethodInfo GetMemberInternal;
			private static MethodInfo TestVersionInternal;

			private static Type DynamicObjectType;
			private static MemberTypes MemberTypes = MemberTypes.Field | MemberTypes.Method | MemberTypes.Property;
			private static BindingFlags BindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

			static MetaDynamic()
			{
				DynamicObjectType = typeof(DynamicObject);

				SetMemberInternal = DynamicObjectType.GetMethod("SetMemberInternal", BindingFlags.Static | BindingFlags.NonPublic);
				GetMemberInternal = DynamicObjectType.GetMethod("GetMemberInternal", BindingFlags.Static | BindingFlags.NonPublic);
				TestVersionInternal = DynamicObjectType.GetMethod("TestVersionInternal", BindingFlags.Static | BindingFlags.NonPublic);
			}

			public MetaDynamic(Expression expression, DynamicObject value)
				: base(expression, BindingRestrictions.Empty, value)
			{
				// The static helpers take a DynamicObject, so the bound expression is converted to
				// that type first.
				Self = Expression.Convert(this.Expression, DynamicObjectType);
			}

			/// <summary>
			/// Gets the names of all members.
			/// </summary>
			public override IEnumerable<string> GetDynamicMemberNames()
			{
				// Members with a null or empty name are left out of the dynamic member list.
				return this.Value.Where(o => !string.IsNullOrEmpty(o.Name)).Select(o => o.Name);
			}

			/// <summary>
			/// Returns the DynamicObject.
			/// </summary>
			public new DynamicObject Value
			{
				get { return (DynamicObject)base.Value; }
			}

			/// <summary>
			/// Override the GetMember binder to provide accessor to the dynamic properties.
			/// </summary>
			/// <remarks>
			/// If the name is Item then we are binding via an indexer.
			/// </remarks>
			public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
			{
				// "Item" always goes to the dynamic members so indexer-style access is not taken
				// by the real indexer. Any other name matching a real field, method or property,
				// public or not, binds statically.
				if (binder.Name != "Item" && DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
					return binder.FallbackGetMember(this);

				// The type restriction lets the DLR cache this rule for every DynamicObject,
				// because the member name is baked in as a constant.
				return new DynamicMetaObject(
					Expression.Call(GetMemberInternal, Self, Expression.Constant(binder.Name)),
					BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
			}

			/// <summary>
			/// Override the SetMember binder to provide accessor to the dynamic properties.
			/// </summary>
			public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
			{
				if (DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
					return binder.FallbackSetMember(this, value);

				return new DynamicMetaObject(
					Expression.Call(SetMemberInternal, Self, Expression.Constant(binder.Name), Expression.Convert(value.Expression, typeof(object))),
					BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
			}

			/// <summary>
			/// Traps any call of type obj.member(args) and tries to find a property with a delegate.
			/// </summary>
			public override DynamicMetaObject BindInvokeMember(InvokeMemberBinder binder, DynamicMetaObject[] args)
			{
				if (DynamicObjectType.GetMember(binder.Name, MemberTypes, BindingFlags).Length > 0)
					return binder.FallbackInvokeMember(this, args);

				return new DynamicMetaObject(
					Expression.Call(
						Expression.Convert(Expression.Call(GetMemberInternal, Self, Expression.Constant(binder.Name)), typeof(Delegate)),
						typeof(Delegate).GetMethod("DynamicInvoke"),
						Expression.NewArrayInit(typeof(object), args.Select(a => Expression.Convert(a.Expression, typeof(object))))),
					BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType));
			}
		}

		#endregion

		#region ISerializable

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		public DynamicObject(SerializationInfo info, StreamingContext context)
		{
			// Only the "JSON" entry is read, and it must hold the camelCase text written by
			// ToString.
			foreach (var entry in info)
			{
				if (entry.Name == "JSON")
				{
					var src = (DynamicObject)WisejSerializer.Parse((string)entry.Value);
					this.store = new MetaStore(src.store);
					break;
				}
			}
		}

		/// <summary>
		/// Serialization method.
		/// </summary>
		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// An empty object writes no entry, and the serialization constructor then leaves store
			// null, which reads as empty.
			if (!this.IsEmpty)
				info.AddValue("JSON", this.ToString());
		}

		#endregion

		#region IConvertible Members

		TypeCode IConvertible.GetTypeCode()
		{
			return TypeCode.Object;
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}
		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			return ToString();
		}

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == null)
				throw new ArgumentNullException("conversionType");

			if (conversionType == this.GetType())
				return this;

			if (conversionType == typeof(object))
				return this;

			try
			{
				// The target type needs a public parameterless constructor. Any failure while
				// creating or filling it ends as InvalidCastException.
				var target = Activator.CreateInstance(conversionType);
				this.WriteObject(target, this);
				return target;
			}
			catch
			{
			}

			throw new InvalidCastException();
		}

		private void WriteObject(object target, DynamicObject source)
		{
			var type = target.GetType();
			foreach (var item in source)
			{
				// Members are matched by exact public name. A name with no such member on the
				// target throws, and ToType turns that into InvalidCastException.
				var members = type.GetMember(item.Name);
				var field = members[0] as FieldInfo;
				var property = members[0] as PropertyInfo;

				if (item.Value is DynamicObject childSource)
				{
					// A nested DynamicObject becomes a new instance of the field or property type,
					// filled recursively.
					var childType = field?.FieldType ?? property.PropertyType;
					var childTarget = Activator.CreateInstance(childType);
					this.WriteObject(childTarget, childSource);
					if (field != null)
						field.SetValue(target, childTarget);
					else
						property.SetValue(target, childTarget);
					continue;
				}

				if (field != null)
				{
					field.SetValue(target, item.Value);
					continue;
				}
				property.SetValue(target, item.Value);
			}
		}

		#endregion

		#region Member struct

		/// <summary>
		/// Defines the Name/Value pair.
		/// </summary>
		public struct Member
		{
			public string Name;
			public object Value;

			public static readonly Member Empty = new Member();

			/// <summary>
			/// Creates a new member instance.
			/// </summary>
			internal Member(string name, object value)
			{
				// A struct constructor must assign all fields, and this zeroes both before they
				// are set.
				this = default(Member);
				this.Name = name;
				this.Value = value;
			}
		}

		#endregion

		#region MetaStore class

		/// <summary>
		/// Dynamic members based on arrays.
		/// </summary>
		private class MetaStore : IEnumerable<Member>
		{
			#region Fields

			private int length;
			private Member[] members;

			#endregion

			#region Constructors

			internal MetaStore()
				: this(1)
			{
			}

			internal MetaStore(int capacity)
			{
				this.EnsureCapacity(capacity);
			}

			internal MetaStore(MetaStore source)
			{
				if (source != null && source.length > 0)
				{
					this.length = source.length;
					this.members = new Member[this.length];
					// Member is a struct, so the copy gets new name and value slots, but the value
					// objects themselves, including nested DynamicObject instances, are the same
					// references as in the source.
					Array.Copy(source.members, this.members, this.length);
				}
			}

			#endregion

			#region Methods

			/// <summary>
			/// Ensures the internal capacity.
			/// </summary>
			/// <remarks>
			/// Resizes the array only to the next capacity to avoid spreading memory. The user can/should call "TrimExcess" after the object has been built.
			/// </remarks>
			/// <param name="capacity"></param>
			private void EnsureCapacity(int capacity)
			{
				// The first allocation uses the exact capacity with no doubling, so new
				// DynamicObject(5) holds 5 members before it grows.
				if (this.members == null)
				{
					this.members = new Member[capacity];
					return;
				}

				var len = this.members.Length;
				if (len < capacity)
				{
					// Growth doubles the requested capacity, not the current one. A full array of
					// 3 that needs room for a fourth member is replaced by an array of 8, so 4
					// more adds happen before the next copy.
					var newarray = new Member[capacity + capacity];
					Array.Copy(this.members, newarray, len);
					this.members = newarray;
				}
			}

			#endregion

			#region Properties

			internal int Length
			{
				get { return this.length; }
			}

			#endregion

			#region Indexers

			/// <summary>
			/// Gets or sets the value of a member.
			/// </summary>
			/// <param name="name"></param>
			/// <returns></returns>
			internal object this[string name]
			{
				get
				{
					var pos = this.IndexOf(name);
					// A missing name and a member holding null both return null. Use TryGetValue
					// or Contains to tell them apart.
					if (pos <= -1)
						return null;

					return this.members[pos].Value;
				}
				set
				{
					var pos = this.IndexOf(name);
					if (pos > -1)
					{
						// Writing through the array element changes the stored struct in place,
						// not a copy.
						this.members[pos].Value = value;
						return;
					}

					this.Add(name, value);
				}
			}

			/// <summary>
			/// Gets or sets the Name/Value pair by position.
			/// </summary>
			/// <param name="position">Position of the member</param>
			/// <returns></returns>
			internal Member this[int position]
			{
				get
				{
					return this.members[position];
				}
				set
				{
					this.members[position] = value;
				}
			}

			#endregion

			#region Privates methods

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal int IndexOf(string name)
			{
				if (this.members == null)
					return -1;

				// Linear, case-sensitive ordinal search over the used slots only. If names repeat,
				// the first one wins.
				for (int i = 0; i < this.length; i++)
				{
					// case sensitive.
					if ((string.Equals(this.members[i].Name, name, StringComparison.Ordinal)))
						return i;
				}

				return -1;
			}

			/// <summary>
			/// Adds the given member.
			/// </summary>
			internal int Add(string name, object value)
			{
				// Returns the index of the new member, taken before length grows.
				var length = this.length;
				this.EnsureCapacity(this.length + 1);
				this.members[this.length].Name = name;
				this.members[this.length].Value = value;
				this.length += 1;
				return length;
			}

			/// <summary>
			/// Clears the list.
			/// </summary>
			internal void Clear()
			{
				// An empty store keeps its preallocated array. A non-empty store drops it, and the
				// next Add allocates anew.
				if (this.length > 0)
				{
					this.length = 0;
					this.members = null;
				}
			}

			/// <summary>
			/// Trims the internal store of all empty items.
			/// </summary>
			internal void TrimExcess()
			{
				if (this.members == null)
					return;

				// Trimming an empty store leaves a zero-length array. The next Add then grows it
				// to 2.
				var free = this.members.Length - this.length;
				if (free > 0)
				{
					var size = this.length;
					var store = new Member[size];
					Array.Copy(this.members, store, size);
					this.members = store;
				}
			}

			/// <summary>
			/// Sorts the members alphabetically.
			/// </summary>
			internal void Sort()
			{
				if (this.members != null && this.length > 0)
					Array.Sort(this.members, 0, this.length, Comparer<Member>.Create((x, y) => string.Compare(x.Name, y.Name, StringComparison.InvariantCulture)));
			}

			/// <summary>
			/// Removes the member with the given name.
			/// </summary>
			internal bool Remove(string name)
			{
				var position = this.IndexOf(name);
				if (position < 0)
					return false;

				this.RemoveAt(position);

				return true;
			}

			/// <summary>
			/// Removes the member at the given position.
			/// </summary>
			internal void RemoveAt(int position)
			{
				// Shifts the tail left by one. With length 4, removing position 1 copies positions
				// 2 and 3 down to 1 and 2, and slot 3 is then cleared.
				var last = this.length - 1;
				if (position < last)
					Array.Copy(this.members, position + 1, this.members, position, last - position);

				this.length--;

				// Clearing the freed slot drops its value reference, so the array keeps no removed
				// value alive.
				this.members[last] = Member.Empty;
			}

			/// <summary>
			/// Makes a copy to the specific array starting at the specific index.
			/// </summary>
			internal void CopyTo(Member[] array, int index)
			{
				Array.Copy(this.members, 0, array, index, this.length);
			}

			#endregion

			#region IEnumerable

			IEnumerator<Member> IEnumerable<Member>.GetEnumerator()
			{
				return new Enumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new Enumerator(this);
			}

			/// <summary>
			/// Property enumerator.
			/// </summary>
			internal class Enumerator : IEnumerator<Member>
			{
				private int position = -1;
				private int max;
				private MetaStore store;

				public Enumerator(MetaStore store)
				{
					this.position = -1;
					this.store = store;
					// max is the last valid index. An empty or null store gives -1, so the first
					// MoveNext returns false.
					this.max = (store != null ? store.length : 0) - 1;
				}

				public Member Current
				{
					// With no store the lifted struct access is null, so Current falls back to
					// Member.Empty.
					get { return this.store?[this.position] ?? Member.Empty; }
				}

				object IEnumerator.Current
				{
					get { return this.store?[this.position] ?? Member.Empty; }
				}

				/// <summary>
				/// Moves to the next item.
				/// </summary>
				public bool MoveNext()
				{
					// The enumerator only advances an index against a length taken at
					// construction. Adding or removing members during a foreach is not detected.
					if (this.position >= this.max)
						return false;

					this.position++;
					return true;
				}

				public void Reset()
				{
					this.position = -1;
				}

				void IDisposable.Dispose()
				{
					this.store = null;
				}
			}

			#endregion
		}

		#endregion

		#region ICustomTypeDescriptor

		/// <summary>
		/// Passing true keeps TypeDescriptor from calling back into this descriptor.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
		string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
		string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
		TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// The attribute filter is ignored, and every member is returned.
			return ((ICustomTypeDescriptor)this).GetProperties();
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			if (store != null && store.Length > 0)
			{
				var attrs = new System.ComponentModel.BrowsableAttribute[] { System.ComponentModel.BrowsableAttribute.Yes };
				var props = new DynamicPropertyDescriptor[store.Length];
				for (var i = 0; i < store.Length; ++i)
				{
					// Each descriptor holds only a name. Values and types are read from the object
					// on each access.
					props[i] = new DynamicPropertyDescriptor(this, store[i].Name, attrs);
				}
				return new PropertyDescriptorCollection(props);
			}
			return new PropertyDescriptorCollection(null);
		}
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor prop)
		{
			return this;
		}

		/// <summary>
		/// A descriptor for the DynamicObject members.
		/// </summary>
		internal class DynamicPropertyDescriptor : PropertyDescriptor
		{
			DynamicObject owner;

			/// <summary>
			/// Initializes the <see cref="DynamicPropertyDescriptor"/> class.
			/// </summary>
			public DynamicPropertyDescriptor(DynamicObject owner, string name, Attribute[] attributes)
				: base(name, attributes)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Always return True.
			/// </summary>
			/// <returns>True.</returns>
			public override bool CanResetValue(object component)
			{
				return true;
			}

			public override Type ComponentType => owner.GetType();

			/// <summary>
			/// Gets the value of the DynamicObject member.
			/// </summary>
			/// <param name="component"></param>
			/// <returns></returns>
			public override object GetValue(object component)
			{
				var obj = component as DynamicObject;
				if (obj != null)
					return obj[this.Name];
				return null;
			}

			/// <summary>
			/// Always return False.
			/// </summary>
			/// <returns>False.</returns>
			public override bool IsReadOnly => false;

			/// <summary>
			/// Gets the value type of the DynamicObject member.
			/// </summary>
			public override Type PropertyType
			{
				get
				{
					var value = owner[this.Name];
					// A null value has no type, so typeof(void) is reported.
					if (value == null)
						return typeof(void);

					return value.GetType();
				}
			}

			/// <summary>
			/// Sets the value to default for the DynamicObject member.
			/// </summary>
			/// <param name="component"></param>
			public override void ResetValue(object component)
			{
				var obj = component as DynamicObject;
				if (obj != null)
					obj[this.Name] = null;
			}

			/// <summary>
			/// Sets the value of the DynamicObject member.
			/// </summary>
			/// <param name="component"></param>
			/// <param name="value"></param>
			public override void SetValue(object component, object value)
			{
				var obj = component as DynamicObject;
				if (obj != null)
					obj[this.Name] = value;
			}

			/// <summary>
			/// Always return True.
			/// </summary>
			/// <returns>True.</returns>
			public override bool ShouldSerializeValue(object component)
			{
				return true;
			}
		}

		#endregion
	}
}
