using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Wisej.Core;
using Wisej.Web;

namespace Wisej.Base
{
	/// <summary>
	/// Represents the properties of a <see cref="Component"/> for a specific resolution.
	/// </summary>
	[Serializable()]
	[ApiCategory("Responsive")]
	public class ResponsiveProfile : ICustomTypeDescriptor, ISerializable, ICloneable
	{
		/// <summary>
		/// Key stored in the profiles to identify and force the distanced-based anchoring.
		/// </summary>
		internal const string ANCHOR_DISTANCE = "$Ad";

		/// <summary>
		/// Marker for properties to not persist in non-default profiles.
		/// </summary> 
		internal static readonly object DoNotSerialize = new object();

		/// <summary>
		/// The owner supplies Properties and SourceProperties. A cloned or deserialized profile has
		/// no owner until one is assigned, so those members fail until then.
		/// </summary>
		private ResponsiveProfileCollection _owner;
		private IWisejComponent _component;

		/// <summary>
		/// Instantiates a new ResponsiveProfile instance.
		/// </summary>
		internal ResponsiveProfile(ResponsiveProfileCollection owner, string name)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.Name = name;
			this.Owner = owner;
			// Component always mirrors the owner's component.
			this.Component = owner.Component;
		}

		/// <summary>
		/// Used by Clone; Owner and Component stay null.
		/// </summary>
		private ResponsiveProfile()
		{
		}

		/// <summary>
		/// Gets the owner of this profile.
		/// </summary>
		internal ResponsiveProfileCollection Owner
		{
			get { return _owner; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning the same owner again leaves Component unchanged.
				if (_owner != value)
				{
					_owner = value;
					this.Component = value.Component;
				}
			}
		}

		/// <summary>
		/// Gets or sets the component associated with this profile.
		/// </summary>
		/// <remarks>
		/// Used to provide services like the IComponent.GetSite.
		/// </remarks>
		private IWisejComponent Component
		{
			get { return _component; }
			set { _component = value; }
		}

		/// <summary>
		/// Gets the descriptions of the properties that are included in this profile.
		/// </summary>
		private PropertyDescriptorCollection Properties
		{
			get { return Owner.Properties; }
		}

		/// <summary>
		/// Gets the reflected properties instances to use for all components of the same type.
		/// </summary>
		private Dictionary<string, PropertyInfo> SourceProperties
		{
			get { return Owner.SourceProperties; }
		}

		/// <summary>
		/// Gets or sets the name of this profile.
		/// </summary>
		private string _name = "";
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Dictionary of profile properties and values.
		/// </summary>
		private Dictionary<string, object> _values;
		/// <summary>
		/// Created lazily. Internal code that reads _values directly treats null as no values.
		/// </summary>
		internal Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
					_values = new Dictionary<string, object>();

				return _values;
			}
			private set { _values = value; }
		}

		/// <summary>
		/// Ensures that the component properties declared in the client profile
		/// exist in the component properties and adds those that don't.
		/// </summary>
		/// <remarks>
		/// When reading the client profile from the browser, the stored properties could include
		/// property descriptors not present on the component, such as ExtendedProperties of
		/// sibling components. This method ensures that those properties are declared and
		/// can receive the saved values.
		/// </remarks>
		internal void EnsureProperties()
		{
			// Reads the field so that an empty profile does not allocate a dictionary.
			var values = _values;
			var component = this.Component;
			var properties = this.Properties;

			if (values == null || values.Count == 0)
				return;

			// Properties belongs to the owner and is shared by all its profiles, so additions are
			// serialized with a lock.
			lock (properties)
			{
				foreach (var v in values)
				{
					var name = v.Key;
					var value = v.Value;

					if (properties[name] == null)
					{
						// Wrapped values get a proxy descriptor, so UpdateComponent can later
						// apply them.
						if (value is ExtendedPropertyValue)
						{
							properties.Add(new ExtendedPropertyDescriptor(component, name, (ExtendedPropertyValue)value));
							continue;
						}

						// ANCHOR_DISTANCE never has a descriptor, so it is not logged as unknown.
						if (name != ANCHOR_DISTANCE)
						{
							LogManager.Log("Unknown responsive property {0} on {1}.", name, component);
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the values stored in the profile to the component property descriptors.
		/// </summary>
		/// <param name="exclude">A profile to exclude or null.</param>
		internal void UpdateComponent(ResponsiveProfile exclude)
		{
			var ownerValues = Values;
			var component = this.Component;

			// Any key present in the excluded profile is skipped, even when its value there is
			// null.
			var excludedValues = exclude?.Values;

			if (ownerValues != null && ownerValues.Count > 0)
			{
				var properties = this.Properties;

				// apply the "distance-based" anchoring if present.
				bool hasAnchorDistance = false;
				Rectangle anchorDistance = Rectangle.Empty;

				// apply all property values.
				foreach (var key in ownerValues.Keys)
				{
					// ignore properties also defined in an excluded (parent) profile.
					if (excludedValues != null && excludedValues.ContainsKey(key))
						continue;

					object value = null;
					if (ownerValues.TryGetValue(key, out value))
					{
						var prop = properties[key];
						if (prop != null)
						{
							var extvalue = value as ExtendedPropertyValue;
							value = extvalue?.Value ?? value;
							try
							{
								// The DoNotSerialize marker resets the property to its default
								// instead of being assigned.
								if (value == DoNotSerialize)
									prop.ResetValue(component);
								else
									prop.SetValue(component, extvalue?.Value ?? value);
							}
							catch (Exception ex)
							{
								// A failing property is logged and the remaining values are still
								// applied.
								LogManager.Log(ex);
							}
						}
						else if (key == ANCHOR_DISTANCE)
						{
							// The anchor distance is applied only after the loop, once Anchor,
							// Size and Location from this profile are already set on the control.
							hasAnchorDistance = true;
							anchorDistance = (Rectangle)value;
						}
					}
				}

				// adjust the anchored (fixed) sides.
				if (hasAnchorDistance)
					AdjustAnchoredSides(anchorDistance);
			}
		}

		/// <summary>
		/// Changes the location of the fixed sides to facilitate the anchoring on the first "resize"
		/// of a profiles with a max-width range set.
		/// </summary>
		/// <param name="distance">Distances of the fixed sides.</param>
		private void AdjustAnchoredSides(Rectangle distance)
		{
			if (this.Component is Control item)
			{
				// Docked controls are placed by docking, so the distances are ignored.
				if (item.Dock != DockStyle.None)
					return;

				var parent = item.Parent;
				if (parent == null)
					return;

				// distance holds offsets measured from the parent's right and bottom edges: X =
				// width − Left, Y = height − Top, Width = width − Right, Height = height − Bottom.
				var bounds = item.Bounds;
				var size = parent.ClientSize;

				var top = bounds.Top;
				var left = bounds.Left;
				var right = bounds.Right;
				var bottom = bounds.Bottom;

				var anchor = item.Anchor;

				// skip the standard anchoring.
				if (anchor == (AnchorStyles.Top | AnchorStyles.Left))
					return;

				// horizontal: adjust left or right.
				if ((anchor & (AnchorStyles.Left | AnchorStyles.Right)) == 0)
				{
					// not anchored to left or right.
					left = left - (distance.Left + left) / 2 + (size.Width / 2);
					// A control anchored neither left nor right moves by half the change in parent
					// width. For example, a parent that was 800 wide with Left 300 (X = 500) and
					// is now 400 wide gives 300 − 400 + 200 = 100. right keeps the width.
					right = left + bounds.Width;
				}
				else
				{
					// keep width.
					if ((anchor & AnchorStyles.Left) != AnchorStyles.Left)
						left = size.Width - distance.Left;
					// Example: with Anchor Right only, X = 200 and Width = 100 in a parent that is
					// now 400 wide give left 200 and right 300, so the width of 100 is kept.
					if ((anchor & AnchorStyles.Right) == AnchorStyles.Right)
						right = size.Width - distance.Width;
				}

				// vertical: adjust top or bottom.
				if ((anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == 0)
				{
					// not anchored to top or bottom.
					top = top - (distance.Top + top) / 2 + (size.Height / 2);
					// Same centering rule vertically, using parent height and distance.Top.
					bottom = top + bounds.Height;
				}
				else
				{
					// keep height.
					if ((anchor & AnchorStyles.Top) != AnchorStyles.Top)
						top = size.Height - distance.Top;
					if ((anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
						bottom = size.Height - distance.Height;
				}

				// When both opposite sides are anchored, the size stretches to fit between them.
				item.Bounds = new Rectangle(left, top, right - left, bottom - top);
			}
		}

		/// <summary>
		/// Sets the values in this profile picking up all the values that are set different from
		/// what the provided profile holds, or from their default values when no profile is provided.
		/// </summary>
		internal void UpdateValues(ResponsiveProfile newProfile)
		{
			// update the properties defined in this profile only if the component is in Design mode.
			var component = this.Component;
			bool hasMetricProperties = false;
			bool isDesignMode = component.DesignMode;
			// In design mode the default profile records every property. Values that should not be
			// serialized are stored as DoNotSerialize, so applying the profile resets them.
			bool isCustomDefaultProfile = this.Name == ClientProfile.Default.Name;

			var properties = this.Properties;
			var sourceProperties = this.SourceProperties;

			if (properties != null && properties.Count > 0)
			{
				var ownerValues = Values;

				if (newProfile != null)
				{
					// get only the properties that are different from the source profile.
					var newValues = newProfile.Values;
					if (newValues != null && newValues.Count > 0)
					{
						foreach (var d in newValues)
						{
							// Null entries in newProfile are skipped, so those keys keep their
							// current value here.
							if (d.Value != null)
							{
								var pdName = d.Key;
								var pd = properties[pdName];

								if (pd != null)
								{
									// if we have one of the "metrics" properties we
									// must store the distance from the parent's edges
									// for the fixed sides of the anchors.
									var name = pd.Name;

									if (name == "Size" || name == "Anchor" || name == "Location")
										hasMetricProperties = true;

									if (isCustomDefaultProfile && isDesignMode)
									{
										// the default profile must have all the properties.
										if (pd.ShouldSerializeValue(component))
											ownerValues[pd.Name] = pd.GetValue(component);
										else
											ownerValues[pd.Name] = DoNotSerialize;
									}
									else
									{
										// get the original property value if this profile does not
										// override the values being edited.
										PropertyInfo info = null;
										// When a reflected PropertyInfo exists for the name, the
										// component's value is read through it instead of through
										// the descriptor.
										if (sourceProperties?.TryGetValue(pd.Name, out info) == true)
											ownerValues[pd.Name] = info.GetValue(component);
										else
											ownerValues[pd.Name] = pd.GetValue(component);
									}
								}
							}
						}
					}
				}
				else
				{
					// get all the properties.
					foreach (PropertyDescriptor pd in properties)
					{
						// only retrieve the metrics for the first property
						// to avoid calling the comparison twice.
						if (!hasMetricProperties)
						{
							var name = pd.Name;

							if (name == "Size" || name == "Anchor" || name == "Location")
								hasMetricProperties = true;
						}

						if (isCustomDefaultProfile && isDesignMode)
						{
							// the default profile must have all the properties.
							if (pd.ShouldSerializeValue(component))
								ownerValues[pd.Name] = pd.GetValue(component);
							else
								ownerValues[pd.Name] = DoNotSerialize;
						}
						else
						{
							ownerValues[pd.Name] = pd.GetValue(component);
						}
					}
				}

				// Distances are recomputed only when Size, Anchor or Location were among the
				// properties stored.
				if (hasMetricProperties)
					UpdateAnchorDistance();
			}
		}

		/// <summary>
		/// Stores the distance banse anchor "distances" inside the profile values.
		/// </summary>
		private void UpdateAnchorDistance()
		{
			if (this.Component is Control item)
			{
				var values = this.Values;
				var parent = item.Parent;
				var anchor = item.Anchor;

				// remove if no distance is needed.
				if (parent == null || anchor == (AnchorStyles.Top | AnchorStyles.Left))
				{
					// Top|Left anchoring needs no distance, and without a parent none can be
					// measured. Any stale entry is removed so UpdateComponent does not adjust the
					// sides.
					values.Remove(ANCHOR_DISTANCE);
					return;
				}

				Rectangle distance = default(Rectangle);
				var size = parent.ClientSize;
				// Example: parent 800×600, control at 600,100 sized 100×50 gives X 200, Y 500,
				// Width 100, Height 450.
				distance.Location = new Point(size.Width - item.Left, size.Height - item.Top);
				distance.Size = new Size(size.Width - item.Right, size.Height - item.Bottom);

				values[ANCHOR_DISTANCE] = distance;
			}
		}

		/// <summary>
		/// Returns the value of the specified profile property or null.
		/// </summary>
		/// <param name="name">Name of the profile property to get the value for.</param>
		internal object GetValue(string name)
		{
			// Returns null both for a missing key and for a stored null.
			object result = null;
			if (_values != null)
			{
				if (_values.TryGetValue(name, out result))
				{
					// extended properties with providers are wrapped.
					if (result is ExtendedPropertyValue)
						result = ((ExtendedPropertyValue)result).Value;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the specified property value in the profile.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <param name="value">Property value</param>
		/// <param name="providerName">Name of extender proider if any.</param>
		internal void SetValue(string name, object value, string providerName)
		{
			// The distance is measured from the control's current bounds and parent, not from
			// value.
			if (name == "Anchor" || name == "Size" || name == "Location")
				UpdateAnchorDistance();

			// Wrapping keeps the provider name through serialization, so EnsureProperties can
			// rebuild the descriptor.
			if (providerName != null)
				value = new ExtendedPropertyValue() { Provider = providerName, Value = value };

			this.Values[name] = value;
		}

		/// <summary>
		/// Resets the property value for the specified profile property.
		/// </summary>
		/// <param name="name">Name of the property to reset.</param>
		internal void ResetValue(string name)
		{
			// A removed key is skipped by UpdateComponent, so the component keeps its current
			// value.
			if (_values != null)
				_values.Remove(name);
		}

		/// <summary>
		/// Returns a value indicating whether the specified profile property value
		/// should change when the component is placed in design mode.
		/// </summary>
		/// <param name="name">Name of the profile property to check.</param>
		internal bool ShouldSerializeValue(string name)
		{
			var result = false;

			if (_values != null)
			{
				object value = null;
				if (_values.TryGetValue(name, out value))
				{
					// extended properties with providers are wrapped.
					if (value is ExtendedPropertyValue)
						value = ((ExtendedPropertyValue)value).Value;

					// False for a missing key and for the DoNotSerialize marker.
					result = value != DoNotSerialize;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns true if the profile has values.
		/// </summary>
		/// <returns></returns>
		internal bool HasValues()
		{
			var result = false;

			if (_values != null && _values.Count > 0)
			{
				foreach (var v in _values)
				{
					// Null entries do not count, matching GetObjectData, which skips them.
					if (v.Value != null)
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the profile description for the Properties window.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Wraps an extended property value to preserve the associated provider during serialization.
		/// </summary>
		[Serializable]
		internal class ExtendedPropertyValue
		{
			/// <summary>
			/// Gets or sets the property value.
			/// </summary>
			public object Value;

			/// <summary>
			/// Gets or sets a string that represents the extended property provider of the property.
			/// </summary>
			public string Provider;
		}

		/// <summary>
		/// Used to represent a component property that is to be extended for a specific profile
		/// when the component doesn't support the extender itself.
		/// </summary>
		/// <remarks>
		/// Used for example to enable the extenders for controls in container components when setting
		/// the properties in the designer and skip the base implementation, which rely on enabling
		/// the extender methods for the current site.
		/// </remarks>
		internal class ReflectedPropertyDescriptor : PropertyDescriptor
		{
			private readonly ResponsiveProfile owner;
			private readonly PropertyDescriptor original;
			private readonly string extenderProviderName;

			/// <summary>
			/// Creates a new <see cref="ReflectedPropertyDescriptor"/> that extends the property of <paramref name="original"/>.
			/// </summary>
			public ReflectedPropertyDescriptor(ResponsiveProfile owner, PropertyDescriptor original) : base(original, null)
			{
				this.owner = owner;
				this.original = original;

				// get the extender name if any.
				var attributes = (ExtenderProvidedPropertyAttribute)original.Attributes[typeof(ExtenderProvidedPropertyAttribute)];
				if (attributes != null)
				{
					var provider = attributes.Provider;
					if (provider != null && provider is IComponent)
					{
						var providerComponent = (IComponent)provider;
						// A provider without a site gives a null name, and SetValue then stores
						// values unwrapped.
						this.extenderProviderName = providerComponent.Site?.Name;
					}
				}
			}

			/// <summary>
			/// Indicates whether resetting the component will change the value of the component. 
			/// </summary>
			public override bool CanResetValue(object component)
			{
				try
				{
					// Resettable whenever the profile holds a non-null value.
					var result = owner.GetValue(Name) != null;
					return result;
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}

				return false;
			}

			/// <summary>
			/// Gets the type of the component this property is bound to.
			/// </summary>
			public override Type ComponentType
			{
				get { return original.ComponentType; }
			}

			/// <summary>
			/// Gets the current value of the property on a component.
			/// </summary>
			public override object GetValue(object component)
			{
				// Reads from the profile; the component argument is ignored.
				var result = owner.GetValue(Name);
				return result;
			}

			/// <summary>
			/// Gets a value indicating whether this property is read-only.
			/// </summary>
			public override bool IsReadOnly
			{
				get { return original.IsReadOnly; }
			}

			/// <summary>
			/// Gets the type of the propertyma.
			/// </summary>
			public override Type PropertyType
			{
				get { return original.PropertyType; }
			}

			/// <summary>
			/// Resets the value for this property of the component to the default value.
			/// </summary>
			public override void ResetValue(object component)
			{
				owner.ResetValue(Name);
			}

			/// <summary>
			/// Sets the value of the component to a different value.
			/// </summary>
			public override void SetValue(object component, object value)
			{
				try
				{
					owner.SetValue(Name, value, extenderProviderName);
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}
			}

			/// <summary>
			/// Determines a value indicating whether the value of this property needs to be persisted.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				var result = false;

				if (owner != null)
				{
					try
					{
						var value = owner.GetValue(this.Name);

						result = value != null ? value != original.GetValue(owner.Component) : false;
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Used to represent a component property that is to be extended for a specific profile
		/// when the profile has been deserialized by a different component.
		/// </summary>
		/// <remarks>
		/// Used to deserialize extended profiles that were serialized on a different container.
		/// </remarks>
		internal class ExtendedPropertyDescriptor : PropertyDescriptor
		{

			private IWisejComponent component;
			private object value;
			private Type propertyType;
			private Delegate propertyGetter;
			private Delegate propertySetter;
			private IExtenderProvider extenderProvider;

			/// <summary>
			/// Creates a new <see cref="ExtendedPropertyDescriptor"/> that builds a proxy extended property.
			/// </summary>
			public ExtendedPropertyDescriptor(IWisejComponent component, string name, ExtendedPropertyValue extendedValue) : base(name, null)
			{
				this.component = component;
				this.value = extendedValue.Value;
				// extendedValue.Value must not be null: its runtime type becomes PropertyType.
				this.propertyType = extendedValue.Value.GetType();

				ResolveExtenderProvider(extendedValue.Provider);
			}

			private void ResolveExtenderProvider(string extenderName)
			{
				// Without a provider name, the getter and setter stay null and the descriptor only
				// holds its own value.
				if (string.IsNullOrEmpty(extenderName))
					return;

				if (!(this.component is Control))
					return;

				var control = ((Control)this.component);
				var name = extenderName;
				IExtenderProvider extenderProvider = null;
				var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

				// extract the implementer from the parent container for resolution.
				for (var source = control.Parent; source != null; source = source.Parent)
				{
					// check if this component is the extender provider.
					if (source is IExtenderProvider && source.Name == name)
					{
						extenderProvider = (IExtenderProvider)source;
						break;
					}

					// Also looks on each ancestor for a public or non-public instance field named
					// like the provider.
					var field = source.GetType().GetField(name, flags);
					if (field != null && typeof(IExtenderProvider).IsAssignableFrom(field.FieldType))
					{
						// found the extender provider in the container of the component.
						try
						{
							extenderProvider = (IExtenderProvider)field.GetValue(source);
						}
						catch (Exception ex)
						{
							LogManager.Log(ex);
							// If reading the field fails, the search goes on with further
							// ancestors.
							continue;
						}

						break;
					}
				}

				if (extenderProvider == null)
					LogManager.Log("Failed to find the extender provider {0} for property {1} on {2}.", name, Name, control);

				// resolve get and set.
				if (extenderProvider != null)
				{
					try
					{
						// Provider methods are resolved by name: Get<Name>(component) and
						// Set<Name>(component, value).
						this.propertyGetter = LambdaUtils.GetFunctionInvoker(extenderProvider.GetType(), "Get" + Name, new[] { this.ComponentType });
						this.propertySetter = LambdaUtils.GetFunctionInvoker(extenderProvider.GetType(), "Set" + Name, new[] { this.ComponentType, this.PropertyType });
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
						LogManager.Log("Failed to resolve {0}.Get{1} or {0}.Set{1}.", name, Name);
					}
				}

				this.extenderProvider = extenderProvider;
			}

			/// <summary>
			/// Gets the type of the component this property is bound to.
			/// </summary>
			public override Type ComponentType
			{
				get { return this.component.GetType(); }
			}

			/// <summary>
			/// Gets a value indicating whether this property is read-only.
			/// </summary>
			public override bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets the type of the propertyma.
			/// </summary>
			public override Type PropertyType
			{
				get { return this.propertyType; }
			}

			/// <summary>
			/// Indicates whether resetting the component will change the value of the component. 
			/// </summary>
			public override bool CanResetValue(object component)
			{
				return false;
			}

			/// <summary>
			/// Gets the current value of the property on a component.
			/// </summary>
			public override object GetValue(object component)
			{
				try
				{
					// Without a getter, the value given at construction or by the last SetValue is
					// returned.
					if (this.propertyGetter != null)
						this.value = this.propertyGetter.DynamicInvoke(this.extenderProvider, this.component);
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}
				return this.value;
			}

			/// <summary>
			/// Resets the value for this property of the component to the default value.
			/// </summary>
			public override void ResetValue(object component)
			{ }

			/// <summary>
			/// Sets the value of the component to a different value.
			/// </summary>
			public override void SetValue(object component, object value)
			{
				try
				{
					// The value is cached before the setter runs, so GetValue still returns it if
					// the setter is missing or throws.
					this.value = value;
					if (this.propertySetter != null)
						this.propertySetter.DynamicInvoke(this.extenderProvider, this.component, value);
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}
			}

			/// <summary>
			/// Determines a value indicating whether the value of this property needs to be persisted.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				// always serialize extenders.
				return true;
			}
		}

		/// <summary>
		/// Returns a clone of the current profile.
		/// </summary>
		/// <returns></returns>
		public ResponsiveProfile Clone()
		{
			// note: do not include the _owner field.
			// the cloned instance must be added to another 
			// profiles collection.
			return new ResponsiveProfile
			{
				Name = this.Name,
				Values = new Dictionary<string, object>(this.Values)
			};
		}

		/// <summary>
		/// Returns a shallow copy of this object.
		/// </summary>
		object ICloneable.Clone()
		{
			// The clone has its own copy of this profile's Values dictionary and has no owner until
			// it is added to a collection.
			return this.Clone();
		}

		#region ICustomTypeDescriptor

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, noCustomTypeDesc: true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, noCustomTypeDesc: true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, noCustomTypeDesc: true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, noCustomTypeDesc: true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, noCustomTypeDesc: true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, noCustomTypeDesc: true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, noCustomTypeDesc: true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, noCustomTypeDesc: true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, noCustomTypeDesc: true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// Descriptors are built once and cached, so descriptors added to Properties afterwards
			// do not appear here.
			EnsureCustomProperties();
			return customProperties;
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			EnsureCustomProperties();
			return customProperties;
		}

		/// <summary>
		/// The profile owns the wrapped descriptors, so their calls reach this profile rather than
		/// the component.
		/// </summary>
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor prop)
		{
			return this;
		}

		private PropertyDescriptorCollection customProperties;

		/// <summary>
		/// Wrap the properties by "reflecting" them, so they have the owner site
		/// enabled and can be extended using the site extender as even if the
		/// ResponsiveProfile doesn't have a site.
		/// </summary>
		private void EnsureCustomProperties()
		{
			if (this.customProperties == null)
			{
				var sourceProperties = this.Properties;

				var descriptors = new PropertyDescriptor[sourceProperties.Count];

				for (int i = 0, count = sourceProperties.Count; i < count; i++)
					descriptors[i] = new ReflectedPropertyDescriptor(this, sourceProperties[i]);

				customProperties = new PropertyDescriptorCollection(descriptors);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ResponsiveProfile"/> class with 
		/// the given <see cref="SerializationInfo"/> and 
		/// <see cref="StreamingContext"/>.
		/// </summary>
		private ResponsiveProfile(SerializationInfo info, StreamingContext context)
		{
			// Every entry other than "Name" becomes a profile value; Owner is not set here.
			SerializationInfoEnumerator e = info.GetEnumerator();
			while (e.MoveNext())
			{
				var entry = e.Current;

				// reset the name without causing events because we
				// are still loading.
				if (entry.Name == "Name")
				{
					this.Name = (string)entry.Value;
					continue;
				}

				// Null entries are dropped, as they are when saving.
				if (entry.Value != null)
					this.Values[entry.Name] = entry.Value;
			}
		}
		
		/// <summary>
		/// Gets object data for the specified serialization context.
		/// </summary>
		[System.Security.SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A profile without non-null values writes nothing, not even its name, so reading it
			// back leaves Name at its initial value.
			if (HasValues())
			{
				info.AddValue("Name", this.Name);
				foreach (var entry in this.Values)
				{
					if (entry.Value != null)
						info.AddValue(entry.Key, entry.Value);
				}
			}
		}
	}
}
