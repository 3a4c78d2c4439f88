/*
 * Collection editor for a responsive profile collection: removal is always allowed, only one item
 * can be selected at a time, and the edited collection is stored before the base editor opens.
 */
using System;
using System.ComponentModel.Design;
using Wisej.Base;

namespace Wisej.Core.Design
{
  internal class ResponsiveProfileCollectionEditor : CollectionEditor
  {
    private Wisej.Base.ResponsiveProfileCollection collection;

    public ResponsiveProfileCollectionEditor(Type type) : base(type)
    {
    }

    protected override bool CanRemoveInstance(object value)
    {
      return true;
    }

    protected override bool CanSelectMultipleInstances()
    {
      return false;
    }

    /// <summary>
    /// The base CollectionEditor shows the dialog and returns the edited value.
    /// </summary>
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
    {
      this.collection = (Wisej.Base.ResponsiveProfileCollection)value;

      return base.EditValue(context, provider, value);
    }

    protected override object CreateInstance(Type itemType)
    {
      return null;
    }
  }
}
