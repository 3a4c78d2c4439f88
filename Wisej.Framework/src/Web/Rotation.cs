using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Wisej.Web.Rotation))]
    [ProvideProperty("Rotation", typeof(Control))]
    [SRDescription("DescriptionRotation")]
    public class Rotation : Component, IWisejExtenderProvider
    {

        #region Properties

        Dictionary<Control, Properties> rotations;

        /// <summary>
        /// The user defined data associated to the extender.
        /// </summary>
        [SRCategory("CatData")]
        [Localizable(false)]
        [TypeConverter(typeof(StringConverter))]
        [DefaultValue(null)]
        [SRDescription("ControlTagDescr")]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        object _tag;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Rotation"/> class.
        /// </summary>
        public Rotation()
        {
            rotations = new Dictionary<Control, Properties>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rotation"/> class with the specified container.
        /// </summary>
        public Rotation(IContainer container)
            : this()
        {
            // A null container is rejected before this instance is added to it.
            if (container == null)
                throw new ArgumentNullException("container");

            container.Add(this);
        }


        #endregion

        #region Methods

        // Specifies that this component can extend properties to other components
        public bool CanExtend(object target)
        {
            // Only Control instances get the Rotation property; any other target is rejected.
            return target is Control;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear detaches every handler so the tracked controls no longer refer back to
                // this extender.
                Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the controls rotation properties.
        /// </summary>
        /// <param name="control"></param>
        /// <returns>Rotation</returns>
        [DisplayName("Rotation")]
        [SRDescription("RotationRotationDescr")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Properties GetRotation(Control control)
        {
            return GetRotationProperties(control);
        }

        // This 'ShouldSerialize' method will tell the Designer
        // that it needs to serialize the rotation properties
        private bool ShouldSerializeRotation(Control control)
        {
            if (!HasRotationProperties(control))
                return false;

            var rotationProperties = GetRotationProperties(control);

            // Scale is compared with 0, not with its default of 100, so any entry whose scale
            // keeps the 100 default is serialized even when nothing else changed. An entry with
            // all scales at 0 and no rotation or perspective is skipped.
            return (rotationProperties.RotateX != 0
                || rotationProperties.RotateY != 0
                || rotationProperties.RotateZ != 0
                || rotationProperties.ScaleX != 0
                || rotationProperties.ScaleY != 0
                || rotationProperties.ScaleZ != 0
                || rotationProperties.Perspective != 0);
        }

        public void ResetRotation(Control control)
        {
            lock (rotations)
            {
                // Once removed, the next GetRotation for this control creates fresh default
                // properties.
                rotations.Remove(control);
                // The ControlCreated handler is not detached here; if one is pending, its next
                // firing only triggers a render.
                control.Disposed -= Control_Disposed;
            }

            // update the control.
            Update(control);
        }

        public void Clear()
        {
            lock (rotations)
            {
                // The entries are copied first so the dictionary is not enumerated while the loop
                // body runs. Each control is invalidated before its handlers are detached.
                rotations.ToList().ForEach(o =>
                {
                    // Invalidating repaints each control without the transform once its entry is
                    // gone.
                    o.Key.Invalidate();
                    o.Key.Disposed -= Control_Disposed;
                    o.Key.ControlCreated -= Control_Created;
                });

                rotations.Clear();
            }
        }


        /// <summary>
        /// Forces a repaint of the control after the properties changed.
        /// </summary>
        /// <param name="control"></param>
        private void Update(Control control)
        {
            // The extender is rendered again as a whole, since one render carries every control's
            // settings. Invalidating then repaints the control itself.
            this.Update();
            control.Invalidate();
        }

        /// <summary>
        /// Sets the rotation properties for a control.
        /// </summary>
        /// <param name="control">Control for which to set the rotation properties.</param>
        /// <param name="properties">Rotation properties.</param>
        public void SetRotation(Control control, Properties properties)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            if (properties == null)
                throw new ArgumentNullException(nameof(properties));

            // The dictionary is recreated only if it is null. The lock below would throw on a null
            // dictionary.
            if (rotations == null)
                rotations = new Dictionary<Control, Properties>();

            // assign the back-pointers control and owner.
            properties.Owner = this;
            // Unlike GetRotationProperties, this path does not subscribe to Disposed, so the entry
            // remains until it is reset or the extender is cleared.
            properties.Control = control;
            // Assigning by key replaces any earlier Properties for the same control instead of
            // throwing on a duplicate.
            rotations[control] = properties;

            // update the control.
            Update(control);
        }

        /// <summary>
        /// Checks if the specified control has rotation properties assigned.
        /// </summary>
        /// <param name="control">Control to check.</param>
        /// <returns>True if the control has rotation properties assigned.</returns>
        bool HasRotationProperties(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            lock (rotations)
            {
                return rotations.ContainsKey(control);
            }
        }

        /// <summary>
        /// Returns the specified control rotation properties. It creates
        /// a new Properties instance if the control has no properties.
        /// </summary>
        /// <param name="control">Control for which to retrieve the rotation properties.</param>
        /// <returns>Rotation Properties.</returns>
        Properties GetRotationProperties(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            if (rotations == null)
                rotations = new Dictionary<Control, Properties>();

            lock (rotations)
            {
                Properties properties = null;

                if (!rotations.TryGetValue(control, out properties))
                {
                    // Reading the property creates and stores an entry, so merely querying a
                    // control makes it tracked; HasRotationProperties is the check that avoids
                    // this.
                    properties = new Properties(this, control);
                    rotations.Add(control, properties);
                    // forget the control when it gets disposed.
                    control.Disposed -= Control_Disposed;
                    control.Disposed += Control_Disposed;
                }

                return properties;
            }
        }

        void Control_Disposed(object sender, EventArgs e)
        {
            var control = (Control)sender;
            // Both handlers are detached before the entry is removed, so a disposed control is
            // never revisited by a later render.
            control.Disposed -= Control_Disposed;
            control.ControlCreated -= Control_Created;

            lock (rotations)
            {
                rotations.Remove(control);
            }
        }

        private void Control_Created(object sender, EventArgs e)
        {
            ((Control)sender).ControlCreated -= Control_Created;
            // The handler detaches itself before asking for a new render, so each pending control
            // triggers at most one extra update.
            Update();
        }

        #endregion

        #region IWisejExtenderProvider

        object IWisejExtenderProvider.RenderDesignMode(IWisejComponent component)
        {
            var control = (Control)component;

            // check if the control has view properties.
            if (HasRotationProperties(control))
            {
                dynamic config = new DynamicObject();
                config.className = "wisej.web.extender.Rotation";
                // A control reaches this point only when it already has an entry, so the indexer
                // cannot miss.
                config.rotations = new { id = component.Id, properties = rotations[control].Render() };

                return config;
            }

            // Returning null in design mode means this control has no rotation settings to render.
            return null;
        }

        protected override void OnWebRender(object config)
        {
            base.OnWebRender(config);

            // The config parameter is viewed as dynamic so fields can be added to it. The local
            // name hides the field, which is reached through this.rotations.
            dynamic rotations = config;

            // set the class name.
            rotations.className = "wisej.web.extender.Rotation";

            lock (this.rotations)
            {
                // With no tracked controls, no rotations field is added to the config.
                if (this.rotations.Count > 0)
                {
                    // Only controls already created in the browser can be addressed by id, so the
                    // rest are left out of this render and picked up once they exist.
                    rotations.rotations =
                        this.rotations
                            .Where(o => o.Key.Created)
                            .Select(o => new { id = ((IWisejComponent)o.Key).Id, properties = o.Value.Render() })
                            .ToArray();

                    this.rotations
                        .Where(o => !o.Key.Created)
                        .ToList()
                        .ForEach(o =>
                        {
                            // Removing the handler first keeps repeated renders from attaching it
                            // more than once, so each control fires a single refresh.
                            o.Key.ControlCreated -= Control_Created;
                            o.Key.ControlCreated += Control_Created;
                        });
                }
            }
        }

        #endregion

        #region Properties class

        /// <summary>
        /// Rotation properties.
        /// See https://www.w3.org/TR/css-transforms-1/
        /// </summary>
        [TypeConverter(typeof(Properties.ExpandableObjectConverter))]
        public class Properties
        {

            #region Fields

            private Rotation owner;
            private Control control;

            private bool _enabled = true;
            private bool _hideBackface;
            private int _rotateX;
            private int _rotateY;
            private int _rotateZ;
            private int _scaleX = 100;
            private int _scaleY = 100;
            private int _scaleZ = 100;
            private int _perspective;
            private string _origin = string.Empty;

            #endregion

            #region Constructors and Destructors

            /// <summary>
            /// This constructor leaves owner and control unset; SetRotation fills them in.
            /// </summary>
            public Properties()
            {
            }

            internal Properties(Rotation owner, Control control)
            {
                // the rotation extender holding this property instance.
                this.owner = owner;
                // the control owning this property instance.
                this.control = control;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Back-pointer to the owner.
            /// </summary>
            internal Rotation Owner
            {
                get { return owner; }
                set { owner = value; }
            }
            /// <summary>
            /// Back-pointer to the control.
            /// </summary>
            internal Control Control
            {
                get { return control; }
                set { control = value; }
            }

            /// <summary>
            /// Get or sets a value that determines if the transformation is enabled or not.
            /// </summary>
            [DefaultValue(true)]
            [SRDescription("RotationEnabledDescr")]
            public bool Enabled
            {
                get { return _enabled; }
                set
                {
                    if (_enabled != value)
                    {
                        _enabled = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Get or sets the hide-backface property. If true a rotated element is not visible when facing back towards the user.
            /// </summary>
            [DefaultValue(false)]
            [SRDescription("RotationHideBackfaceDescr")]
            public bool HideBackface
            {
                get { return _hideBackface; }
                set
                {
                    if (_hideBackface != value)
                    {
                        _hideBackface = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets RotateX in degrees.
            /// </summary>
            [DefaultValue(0)]
            [SRDescription("RotationRotateXDescr")]
            public int RotateX
            {
                get { return _rotateX; }
                set
                {
                    if (_rotateX != value)
                    {
                        _rotateX = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets RotateY in degrees.
            /// </summary>
            [DefaultValue(0)]
            [SRDescription("RotationRotateYDescr")]
            public int RotateY
            {
                get { return _rotateY; }
                set
                {
                    if (_rotateY != value)
                    {
                        _rotateY = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets RotateZ in degrees.
            /// </summary>
            [DefaultValue(0)]
            [SRDescription("RotationRotateZDescr")]
            public int RotateZ
            {
                get { return _rotateZ; }
                set
                {
                    if (_rotateZ != value)
                    {
                        _rotateZ = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets the scale factor for the X-axis as percentage (0-100).
            /// </summary>
            [DefaultValue(100)]
            [SRDescription("RotationScaleXDescr")]
            public int ScaleX
            {
                get { return _scaleX; }
                set
                {
                    if (_scaleX != value)
                    {
                        _scaleX = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or set the scale factor for the Y-axis as percentage (0-100).
            /// </summary>
            [DefaultValue(100)]
            [SRDescription("RotationScaleYDescr")]
            public int ScaleY
            {
                get { return _scaleY; }
                set
                {
                    if (_scaleY != value)
                    {
                        _scaleY = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets the scale factor for the Z-axis as percentage (0-100).
            /// </summary>
            [DefaultValue(100)]
            [SRDescription("RotationScaleZDescr")]
            public int ScaleZ
            {
                get { return _scaleZ; }
                set
                {
                    if (_scaleZ != value)
                    {
                        _scaleZ = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets the perspective value to apply for 3D view.
            /// </summary>
            [DefaultValue(0)]
            [SRDescription("RotationPerspectiveDescr")]
            public int Perspective
            {
                get { return _perspective; }
                set
                {
                    if (_perspective != value)
                    {
                        _perspective = value;
                        Update();
                    }
                }
            }
            /// <summary>
            /// Gets or sets the transformation origin point.
            /// </summary>
            [DefaultValue("")]
            [SRDescription("RotationOriginDescr")]
            public string Origin
            {
                get { return _origin; }
                set
                {
                    // Null is stored as an empty string, so Render never sends a null origin and
                    // null and empty count as the same value.
                    value = value ?? String.Empty;

                    // Every setter raises an update only on a real change, so setting the current
                    // value sends nothing to the browser.
                    if (_origin != value)
                    {
                        _origin = value;
                        Update();
                    }
                }
            }

            #endregion

            private void Update()
            {
                // An instance built with the parameterless constructor has no owner until
                // SetRotation assigns one, so its changes refresh nothing until then.
                owner?.Update(control);
            }

            internal object Render()
            {
                // The browser gets scale as a fraction: a ScaleX of 150 is sent as 1.5 and 50 as
                // 0.5. Rotation angles and perspective are sent unchanged, in degrees and as the
                // raw integer.
                return new
                {
                    enabled = _enabled,
                    rotateX = _rotateX,
                    rotateY = _rotateY,
                    rotateZ = _rotateZ,
                    origin = _origin,
                    scaleX = _scaleX / 100f,
                    scaleY = _scaleY / 100f,
                    scaleZ = _scaleZ / 100f,
                    perspective = _perspective,
                    hideBackface = _hideBackface
                };
            }

            #region ExpandableObjectConverter class

            internal class ExpandableObjectConverter : global::System.ComponentModel.ExpandableObjectConverter
            {
                public override object ConvertTo(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, Type destinationType)
                {
                    // Collapsed display text in the property grid; the values are edited by
                    // expanding the node.
                    if (destinationType == typeof(string))
                        return "(...)";

                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }

            #endregion

        }

        #endregion

    }
}
