using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Wisej.Core;

namespace Wisej.Base;

/// <summary>
/// Represents a collection of <see cref="ResponsiveProfile"/>.
/// </summary>
[ApiCategory("Responsive")]
[System.ComponentModel.Editor("Wisej.Design.ResponsiveProfileCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[Serializable]
public class ResponsiveProfileCollection : SynchronizedList<ResponsiveProfile>, IList
{
	#region Fields

	/// <summary>
	/// Created lazily and never stored in the list, so Count, indexing and enumeration never
	/// include the default profile.
	/// </summary>
	private ResponsiveProfile _defaultProfile;
	private PropertyDescriptorCollection _properties;
	private Dictionary<string, PropertyInfo> _sourceProperties;

	#endregion

	#region Constructors

	/// <summary>
	/// A collection always belongs to one component; Properties and Change read from it.
	/// </summary>
	internal ResponsiveProfileCollection(IWisejComponent component) : base()
	{
		if (component == null)
			throw new ArgumentNullException(nameof(component));

		this.Component = component;
	}

	#endregion

	#region Properties

	internal IWisejComponent Component { get; private set; }

	/// <summary>
	/// Gets the current responsive profile.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public ResponsiveProfile CurrentProfile { get; private set; }

	/// <summary>
	/// Gets the default responsive profile.
	/// </summary>
	public ResponsiveProfile DefaultProfile
	{
		get
		{
			// Double-checked under SyncRoot so concurrent readers share one default profile
			// instance.
			if (_defaultProfile == null)
				lock (SyncRoot)
					if (_defaultProfile == null)
						_defaultProfile = new ResponsiveProfile(this, ClientProfile.Default.Name);

			return _defaultProfile;
		}
	}

	/// <summary>
	/// Gets the responsive profile with the specified name.
	/// </summary>
	/// <param name="name">Name of the profile, or <see cref="ClientProfile.Default"/> for the default profile.</param>
	/// <returns>The requested <see cref="ResponsiveProfile"/> or null if not found.</returns>
	public ResponsiveProfile this[string name]
	{
		get
		{
			// The default name resolves to the lazily created default profile, never to a list
			// entry.
			if (name == ClientProfile.Default.Name)
				return DefaultProfile;

			return Find(o => o.Name == name);
		}
		private set
		{
		}
	}
	#endregion

	#region Methods

	private object _syncLock = new object();

	/// <summary>
	/// Creates a <see cref="ResponsiveProfile"/> with the specified name.
	/// </summary>
	/// <param name="name">Name of the profile.</param>
	public ResponsiveProfile Create(string name)
	{
		// Empty names are rejected too, since a profile is found by its name.
		if (string.IsNullOrEmpty(name))
			throw new ArgumentNullException(nameof(name));

		if (name == ClientProfile.Default.Name)
			return DefaultProfile;

		// Returns the existing profile when one has the name, so Create never adds a duplicate.
		var profile = this[name];

		if (profile == null)
		{
			profile = new ResponsiveProfile(this, name);
			base.Add(profile);
		}

		return profile;
	}

	/// <summary>
	/// Determines whether the collection contains the profile with the specified name.
	/// </summary>
	/// <param name="name">Name of the profile.</param>
	public bool Contains(string name)
	{
		return FindIndex(o => o.Name == name) > -1;
	}

	/// <summary>
	/// Determines whether the collection contains the specified profile.
	/// </summary>
	public bool Contains(ResponsiveProfile profile)
	{
		if (profile == null)
			return false;

		return Contains(profile.Name);
	}

	/// <summary>
	/// Adds a <see cref="ResponsiveProfile"/> to the collection.
	/// </summary>
	public new void Add(ResponsiveProfile profile)
	{
		if (profile != null)
		{
			// Names stay unique: a profile with the same name is removed before the new one is
			// added.
			Remove(profile.Name);
			// Ownership moves to this collection whatever collection held the profile before.
			profile.Owner = this;
			base.Add(profile);
		}
	}


	/// <summary>
	/// Adds a collection of ResponsiveProfile to the collection.
	/// </summary>
	public new void AddRange(IEnumerable<ResponsiveProfile> profiles)
	{
		if (profiles != null)
		{
			// Holding SyncRoot makes the remove-then-add of every item one step for other threads.
			lock (SyncRoot)
			{
				// A null item throws on the Name access.
				foreach (var profile in profiles)
				{
					Remove(profile.Name);
					profile.Owner = this;
					base.Add(profile);
				}
			}
		}
	}

	/// <summary>
	/// Removes a <see cref="ResponsiveProfile"/> by name.
	/// </summary>
	public void Remove(string name)
	{
		var index = FindIndex(o => o.Name == name);
		if (index > -1)
			RemoveAt(index);
	}


	/// <summary>
	/// Inserts a <see cref="ResponsiveProfile"/> in the collection at the specified index.
	/// </summary>
	public new void Insert(int index, ResponsiveProfile profile)
	{
		if (profile != null)
		{
			var existing = FindIndex(o => o.Name == profile.Name);
			if (existing > -1 && existing < index)
				index--;
			Remove(profile.Name);
			profile.Owner = this;
			base.Insert(index, profile);
		}
	}

	/// <summary>
	/// Inserts a collection of <see cref="ResponsiveProfile"/> in the collection at the specified index.
	/// </summary>
	public new void InsertRange(int index, IEnumerable<ResponsiveProfile> profiles)
	{
		lock (SyncRoot)
		{
			// All same-named profiles are removed before inserting, and the index moves back for
			// each removal before it.
			foreach (var profile in profiles)
			{
				var existing = FindIndex(o => o.Name == profile.Name);
				if (existing > -1 && existing < index)
					index--;
				Remove(profile.Name);
				profile.Owner = this;
			}
			// The sequence is enumerated twice, so it should yield the same profiles both times.
			base.InsertRange(index, profiles);
		}
	}

	/// <summary>
	/// Gets the properties of the component.
	/// </summary>
	internal PropertyDescriptorCollection Properties
	{
		get
		{
			// Built on first use from the component's type; LoadProperties leaves the field null
			// when there are no descriptors, so the scan repeats.
			if (_properties == null)
			{
				var type = this.Component.GetType();
				var properties = TypeDescriptor.GetProperties(type);
				LoadProperties(properties, type);
			}
			return _properties;
		}
	}

	/// <summary>
	/// Null until at least one responsive property names a source property found on the type.
	/// </summary>
	internal Dictionary<string, PropertyInfo> SourceProperties
	{
		get { return _sourceProperties; }
	}

	/// <summary>
	/// Loads the component properties that support responsiveness.
	/// </summary>
	internal void LoadProperties(ICollection properties)
	{
		LoadProperties(properties, null);
	}

	/// <summary>
	/// Loads the component properties that support responsiveness.
	/// </summary>
	internal void LoadProperties(ICollection properties, Type type)
	{
		// A null or empty collection leaves the previous properties and sources untouched.
		if (properties != null && properties.Count > 0)
		{
			var list = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor property in properties)
			{
				var attribute = ResponsivePropertyAttribute.GetResponsiveAttribute(property);

				// A property marked with ResponsiveProperty(false) is skipped like an unmarked
				// one.
				if (attribute != null && attribute.IsResponsive)
				{
					list.Add(property);

					// load the source property if defined.
					if (type != null && !string.IsNullOrEmpty(attribute.SourceProperty))
					{
						// Non-public instance properties are searched too, so the source may be a
						// hidden member.
						var sourceProperty = type.GetProperty(attribute.SourceProperty, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
						if (sourceProperty != null)
						{
							if (_sourceProperties == null)
								_sourceProperties = new Dictionary<string, PropertyInfo>();

							// Keyed by the responsive property name; a later descriptor with the
							// same name overwrites the entry.
							_sourceProperties[property.Name] = sourceProperty;
						}
					}
				}
			}

			// Only responsive descriptors are kept, in the order they were enumerated.
			_properties = new PropertyDescriptorCollection(list.ToArray(), false);
		}
	}

	/// <summary>
	/// Loads and applies the specified responsive profile.
	/// </summary>
	/// <param name="oldName">Name of the previously applied responsive profile, or null.</param>
	/// <param name="newName">Name of the responsive profile to apply.</param>
	internal void Change(string oldName, string newName)
	{
		// Switching to the profile already applied does nothing; a null new name matches a null
		// current profile.
		if (newName == this.CurrentProfile?.Name)
			return;

		try
		{
			var oldProfile = GetProfile(oldName);
			var newProfile = GetProfile(newName);
			// Fetched as a list entry by its name, not through the lazy DefaultProfile.
			var defaultProfile = GetProfile(ClientProfile.Default.Name);

			if (Component.DesignMode)
			{
				// design
				if (oldProfile == null || oldProfile == defaultProfile)
					defaultProfile.UpdateValues(null);

				if (newProfile != null)
				{
					// The default is pushed first so properties the new profile does not set fall
					// back to default values.
					if (oldProfile != defaultProfile && newProfile != defaultProfile)
						defaultProfile.UpdateComponent(newProfile);
					newProfile.UpdateComponent(null); // set it back.
				}
				else if (oldProfile != defaultProfile)
					defaultProfile.UpdateComponent(null); // fall back to default.
			}
			else if (newProfile != null)
			{
				// Outside design mode the old profile, or the default when there is none, records
				// its values before the switch.
				if (oldProfile != null)
					oldProfile.UpdateValues(newProfile);
				else if (newProfile != defaultProfile)
					defaultProfile.UpdateValues(newProfile);

				if (oldProfile != defaultProfile && newProfile != defaultProfile)
					defaultProfile.UpdateComponent(newProfile);

				// Applied last so its own values win over the default ones just pushed.
				newProfile.UpdateComponent(null); // set it back.
			}
			else if (oldProfile != null && oldProfile != defaultProfile)
				defaultProfile.UpdateComponent(null); // fall back to default.

			// save the current profile so that we can reapply it
			// when the visible properties change.
			this.CurrentProfile = newProfile;
		}
		catch (TargetInvocationException exc)
		{
			// Reflection wraps setter failures; the inner exception is rethrown keeping its
			// original stack trace.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exc.InnerException ?? exc)
				.Throw();
		}
	}

	private ResponsiveProfile GetProfile(string name)
	{
		var profile = this[name];
		// Each profile gets its property table loaded before values are read or applied.
		if (profile != null)
			profile.EnsureProperties();

		return profile;
	}

	#endregion

	#region Design time support

	/// <summary>
	/// Determines whether to serialize the specified value in the InitializeComponent method.
	/// </summary>
	internal bool ShouldSerializeProfile(string name)
	{
		// The default profile's values come from the component itself, so it is never serialized
		// as a profile.
		if (name == ClientProfile.Default.Name)
			return false;

		var profile = this[name];
		if (profile == null)
			return false;

		return profile.HasValues();
	}

	/// <summary>
	/// Resets the value for the specified property name to its default. 
	/// </summary>
	internal void ResetDefaultValue(string name)
	{
		// No-op when the default profile was never created.
		_defaultProfile?.ResetValue(name);
	}

	/// <summary>
	/// Returns the value of the default responsive profile with the specified name.
	/// </summary>
	internal object GetDefaultValue(string name)
	{
		return _defaultProfile?.GetValue(name);
	}

	/// <summary>
	/// Sets a value to the default responsive profile with the specified name.
	/// </summary>
	internal void SetDefaultValue(string name, object value)
	{
		this.DefaultProfile.SetValue(name, value, null);
	}

	/// <summary>
	/// Determines whether to serialize the specified default value with the specified name.
	/// </summary>
	internal bool ShouldSerializeDefaultValue(string name)
	{
		// False when the default profile was never created.
		return _defaultProfile?.ShouldSerializeValue(name) ?? false;
	}

	#endregion

	#region IList Implementation 

	int IList.Add(object value)
	{
		if (value != null)
		{
			this.Add((ResponsiveProfile)value);
			// Add may first remove a same-named profile, yet the new item is always appended last.
			return this.Count - 1;
		}

		// Null is ignored and -1 is returned instead of an index.
		return -1;
	}

	void IList.Clear()
	{
		this.Clear();
	}

	/// <summary>
	/// A non-profile value throws InvalidCastException here and in the other IList members.
	/// </summary>
	void IList.Insert(int index, object value)
	{
		this.Insert(index, (ResponsiveProfile)value);
	}

	void IList.Remove(object value)
	{
		this.Remove((ResponsiveProfile)value);
	}

	void IList.RemoveAt(int index)
	{
		this.RemoveAt(index);
	}

	bool IList.Contains(object value)
	{
		return this.Contains((ResponsiveProfile)value);
	}
	#endregion
}
