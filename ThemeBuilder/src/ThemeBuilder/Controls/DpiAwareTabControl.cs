/*
 * Rescales tab-strip item sizes, tree row heights and image lists when Windows Forms scales these
 * controls, as it does at a higher DPI. Both control overrides adjust their own sizes before
 * calling base.ScaleControl, and both share the rounding helpers in DpiHelper, whose ImageList
 * overload resizes the list in place and returns it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Controls
{
    internal class DpiAwareTabControl : TabControl
    {
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Factor tells you how much to scale.
            this.ItemSize = DpiHelper.Scale(this.ItemSize, factor);
            this.ImageList = DpiHelper.Scale(this.ImageList, factor);

            base.ScaleControl(factor, specified);
        }
    }

    internal class DpiAwareTreeView : TreeView
    {
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Factor tells you how much to scale.
            this.ImageList = DpiHelper.Scale(this.ImageList, factor);
            this.ItemHeight = DpiHelper.Scale(this.ItemHeight, factor.Height);

            base.ScaleControl(factor, specified);
        }
    }

    internal static class DpiHelper
    {
        internal static int Scale(int value, float factor)
        {
            // Rounds to the nearest pixel instead of truncating, so a row height of 20 at factor
            // 1.25 gives 25.
            return (int)Math.Round((float)(value * factor));
        }

        internal static Size Scale(Size size, SizeF factor)
        {
            return new Size((int)(Math.Round(size.Width * factor.Width)),
                (int)Math.Round(size.Height * factor.Height));
        }

        internal static ImageList Scale(ImageList imageList, SizeF factor)
        {
            // A null list passes through unchanged, so controls without images need no check.
            if (imageList != null)
            {
                // Every image and its key are captured first, because assigning ImageSize below
                // clears the list's images.
                var images = new string[imageList.Images.Count];
                var keys = new Image[imageList.Images.Count];
                for (int i = 0, l = imageList.Images.Count; i < l; i++)
                {
                    keys[i] = imageList.Images[i];
                    images[i] = imageList.Images.Keys[i];
                }


                var resize = imageList.ImageSize;
                resize.Width = (int)Math.Round(resize.Width * factor.Width);
                resize.Height = (int)Math.Round(resize.Height * factor.Height);
                imageList.ImageSize = resize;

                // Images are re-added in the same order with the same keys, so indexes and keys
                // that refer to them still resolve.
                for (int i = 0, l = keys.Length; i < l; i++)
                {
                    imageList.Images.Add(images[i], keys[i]);
                }
            }
            return imageList;
        }
    }
}
