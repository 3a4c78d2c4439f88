/*
 * Changes how the component model describes a type's events, so that subscribing to "TextChanged"
 * through TypeDescriptor attaches to the EditBox's BindingTextChanged event instead. The provider
 * wraps the provider that TypeDescriptor returns for the type. Its descriptor passes every query
 * to that parent except the component name and the event list. In the event list, only the entry
 * named "TextChanged" is replaced, by a FooTextChangedDescriptor that forwards add and remove
 * calls to BindingTextChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.TextEditor
{
	class FCTBDescriptionProvider : TypeDescriptionProvider
	{
		/// <summary>
		/// The parent is whatever TypeDescriptor.GetProvider returns for the type at construction,
		/// so every description not overridden here comes from it.
		/// </summary>
		public FCTBDescriptionProvider(Type type)
			: base(GetDefaultTypeProvider(type))
		{ }

		private static TypeDescriptionProvider GetDefaultTypeProvider(Type type)
		{
			return TypeDescriptor.GetProvider(type);
		}

		public override ICustomTypeDescriptor
			GetTypeDescriptor(Type objectType, object instance)
		{
			// A new wrapper is built for each request; the instance is kept so GetComponentName
			// can read the control's Name.
			return new FCTBTypeDescriptor(base.GetTypeDescriptor(objectType, instance), instance);
		}
	}


	class FCTBTypeDescriptor : CustomTypeDescriptor
	{
		private ICustomTypeDescriptor parent;
		private object instance;

		public FCTBTypeDescriptor(ICustomTypeDescriptor parent, object instance)
			: base(parent)
		{
			this.parent = parent;
			this.instance = instance;
		}

		public override string GetComponentName()
		{
			// Only a Control instance yields a name; any other instance, or none, gives null.
			Control c = instance as Control;
			if (c != null)
				return c.Name;
			return null;
		}

		public override EventDescriptorCollection GetEvents()
		{
			EventDescriptorCollection eventDescriptors = base.GetEvents();
			// The new array keeps the parent's count and order, and only a name equal to
			// "TextChanged" (ordinal, case-sensitive) is swapped, e.g. [Click, TextChanged]
			// becomes [Click, wrapped TextChanged].
			EventDescriptor[] wrappedDescriptors = new EventDescriptor[eventDescriptors.Count];
			for (int i = 0; i < eventDescriptors.Count; i++)
				if (eventDescriptors[i].Name == "TextChanged")
				{
					wrappedDescriptors[i] = new FooTextChangedDescriptor(eventDescriptors[i]);
				}
				else
				{
					wrappedDescriptors[i] = eventDescriptors[i];
				}
			return new EventDescriptorCollection(wrappedDescriptors);
		}
	}


	class FooTextChangedDescriptor : EventDescriptor
	{
		/// <summary>
		/// Name and attributes are copied from the wrapped descriptor, so the event still reports
		/// itself as TextChanged.
		/// </summary>
		public FooTextChangedDescriptor(System.ComponentModel.MemberDescriptor desc)
			: base(desc)
		{
		}

		/// <summary>
		/// The delegate is attached to BindingTextChanged rather than TextChanged, cast to
		/// EventHandler to match EventType.
		/// </summary>
		public override void AddEventHandler(object component, Delegate value)
		{
			(component as EditBox).BindingTextChanged += value as EventHandler;
		}

		public override Type ComponentType
		{
			get { return typeof(EditBox); }
		}

		public override Type EventType
		{
			get { return typeof(EventHandler); }
		}

		public override bool IsMulticast
		{
			get { return true; }
		}

		public override void RemoveEventHandler(object component, Delegate value)
		{
			(component as EditBox).BindingTextChanged -= value as EventHandler;
		}
	}
}
