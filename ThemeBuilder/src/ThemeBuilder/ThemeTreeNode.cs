/*
 * Wraps one theme property object as a tree node that can be shown and edited in a property grid.
 * The label comes from the property's own text when it has one, and from the formatted key
 * otherwise. The icon comes from the appearance name, or from the inherited appearance, or from
 * the property type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Wisej.ThemeBuilder.Descriptors;

namespace Wisej.ThemeBuilder
{
	internal class ThemeTreeNode : TreeNode
	{
		public dynamic Property { get; private set; }
		public ThemePropertyType PropertyType { get; private set; }

		public new ThemeTreeNode Parent
		{
			get { return base.Parent as ThemeTreeNode; }
		}

		public ThemeTreeNode(string text, ThemePropertyType type, dynamic property, ImageList imageList)
		{
			// Name keeps the raw key even when Text is replaced by the property's own label.
			this.Name = text;

			if(property.text != null)
				text = property.text;
			else
				text = ThemeUtils.ToProperName(text);
			this.Text = text;

			this.PropertyType = type;
			this.Property = property;

			var imageKey = "Default";
			if (type == ThemePropertyType.Appearance)
			{
				imageKey = text;

				// check if the appearance inherits another appearance as in "surge.dataGridViewSelectedCell".
				string inherit = property.inherit;
				// The inherited appearance's icon is used only when the image list has no image
				// for this appearance's own name.
				if (!string.IsNullOrEmpty(inherit) && !imageList.Images.ContainsKey(imageKey))
					imageKey = ThemeUtils.ToProperName(inherit);
			}
			else
				imageKey = type.ToString();

			// remove spaces.
			imageKey = imageKey.Replace(" ", "").Trim();
			this.ImageKey = this.SelectedImageKey = imageKey;

			// This registers the converter on these two instances at runtime, so the grid shows
			// them through ThemePropertyConverter.
			TypeDescriptor.AddAttributes(this, new TypeConverterAttribute(typeof(ThemePropertyConverter)));
			TypeDescriptor.AddAttributes(property, new TypeConverterAttribute(typeof(ThemePropertyConverter)));
		}
	}
}
