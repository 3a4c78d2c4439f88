using System;
using System.Collections;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    ///  Represents a set of column settings in a <see cref='DataGridView'/> .
    /// </summary>
    public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent, IHasResponsiveProfiles
    {
        #region properties

        /// <summary>
        /// Gets the collection of <see cref="ResponsiveProfile"/>s used to adapt the container properties to the different UI layout
        /// growing/shrinking of its client window.
        /// </summary>
        [ParenthesizePropertyName(true)]
        [Localizable(true)]
        [Wisej.Base.SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
        [Wisej.Base.SRDescription(nameof(Wisej.Base.SR.ResponsivePropertiesDescr))]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResponsiveProfileCollection ResponsiveProfiles
        {
            get
            {
                // The collection is created on first read and stored, so later reads return the
                // same instance.
                return this.GetProperty(_responsiveProfilesKey, () => { var o = new ResponsiveProfileCollection(this); this.SetProperty(_responsiveProfilesKey, o); return o; });
            }
        }

        /// <summary>
        /// Returns true when the component has created and populated the <see cref="ResponsiveProfiles"/> collection.
        /// </summary>
        [Browsable(false)]
        public bool HasResponsiveProfiles
        {
            get
            {
                // HasProperty is checked first so that reading ResponsiveProfiles never creates an
                // empty collection just to count it.
                return this.HasProperty(_responsiveProfilesKey) && ResponsiveProfiles.Count > 0;
            }
        }

        /// <summary>
        /// Returns false because this component doesn't have or support child controls.
        /// </summary>
        bool IHasResponsiveProfiles.IsResponsiveContainer => false;

        /// <summary>
        /// Called by the framework each time the client profile changes.
        /// </summary>
        /// <param name="oldProfile">The old profile.</param>
        /// <param name="newProfile">The new profile.</param>
        void IHasResponsiveProfiles.ChangeProfile(ClientProfile oldProfile, ClientProfile newProfile)
        {
            // At design time the profiles are always switched; at run time only when profiles
            // exist and are populated, so the collection isn't created just to handle a profile
            // change.
            if ((Site?.DesignMode ?? false) || HasResponsiveProfiles)
            {
                ResponsiveProfiles.Change(oldProfile.Name, newProfile.Name);
            }
        }

        #endregion

        #region methods

        /// <summary>
        ///  Creates an exact copy of this <see cref='DataGridViewColumn'/> .
        /// </summary>
        public override object Clone()
        {
            // The base clone creates the new instance; the steps below copy the column-specific
            // settings onto it.
            var dataGridViewColumn = (DataGridViewColumn)base.Clone();

            // These properties are copied by key, so a property that was never set on this column
            // stays unset on the clone. The responsive profiles are copied the same way.
            dataGridViewColumn.CloneProperties(this,
                _autoSizeModeKey,
                _boundColumnConverterKey,
                _boundColumnIndexKey,
                _dataPropertyNameKey,
                _sortModeKey,
                _fillWeightKey,
                _responsiveProfilesKey,
                _valueTypeKey,
                _cellRendererKey
                );

            dataGridViewColumn.Name = Name;
            dataGridViewColumn.Movable = Movable;
            dataGridViewColumn.UserPaint = UserPaint;
            dataGridViewColumn.AllowHtml = AllowHtml;
            dataGridViewColumn.HeaderImage = HeaderImage;
            dataGridViewColumn.HeaderImageSource = HeaderImageSource;
            dataGridViewColumn.ShowInVisibilityMenu = ShowInVisibilityMenu;

            // The clone gets its own copy of the cell template, so later changes to one template
            // don't reach the other.
            if (CellTemplate != null)
            {
                dataGridViewColumn.CellTemplate = CellTemplate.Clone();
            }

            if (HasHeaderCell)
            {
                // The header cell is cloned only when one exists; checking HasHeaderCell avoids
                // reading HeaderCell, which may create one.
                dataGridViewColumn.HeaderCell = (DataGridViewColumnHeaderCell)HeaderCell.Clone();
            }

            // Only these flags are copied to the clone; every other element state starts from the
            // clone's defaults.
            if (!IsRow)
            {
                // Copies Frozen, ReadOnly, Resizable, ResizableSet and Visible together, so the
                // clone keeps the explicit resizable setting as well as its value.
                dataGridViewColumn.StateInternal = (StateInternal & (DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.ResizableSet | DataGridViewElementStates.Visible));
            }

            return dataGridViewColumn;
        }

        /// <summary>
        ///  Releases the unmanaged resources used by the <see cref='DataGridViewColumn'/> and its child controls and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs in the column's application context; IsDisposed is set first, so it reads true
            // during the cleanup below and in handlers of the Disposed event raised at the end.
            Application.RunInContext(this, () =>
            {
                ((IWisejComponent)this).IsDisposed = true;

                if (disposing)
                {
                    // Cleanup failures are swallowed so base.Dispose and the Disposed event still
                    // run.
                    try
                    {
                        if (_site != null && _site.Container != null)
                        {
                            _site.Container.Remove(this);
                        }

                        EditorInternal = null;
                        if (DataGridView != null)
                        {
                            DataGridView.Columns.Remove(this);
                        }

                        if (HasHeaderCell)
                        {
                            HeaderCell.Dispose();
                        }
                    }
                    catch
                    {
                    }
                }

                base.Dispose(disposing);

                Disposed?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Called when the column is raising the DataGridViewChanged event.
        /// </summary>
        protected override void OnDataGridViewChanged()
        {
            IWisejComponent _this = (IWisejComponent)this;

            // pass the column reference to the header cell.
            if (HasHeaderCell)
                HeaderCell.DataGridView = DataGridView;

            // A column that has left its grid has nothing to render and is cleared; one that joins
            // a grid is marked for rendering.
            if (DataGridView == null)
            {
                _this.IsDirty = false;
                return;
            }

            _this.IsDirty = true;
        }

        /// <summary>
        ///  Gets a string representation of this <see cref='DataGridViewColumn'/>.
        /// </summary>
        public override string ToString()
        {
            return GetType().Name + " { Name=" + Name + ", Index=" + Index + " }";
        }

        /// <summary>
        /// Gets or sets the site of this control.
        /// </summary>
        /// <remarks>
        /// The interface contract <see cref="IWisejComponent.Site"/> must not be used directly, but only as a base for 
        /// an override that provides access to the backing field.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ISite Site
        {
            get
            {
                return _site;
            }

            set
            {
                // must set the _site here because it's the same instance
                // on the DataGridView component and this would intercept
                // the call and never enter the interface contract call.
                _site = value;

                // if changing sites at design time then set the new site's name
                // to the column name.
                if (_site != null && _site.Container != null && !string.IsNullOrEmpty(_name))
                {
                    // The site name is kept in step with the column name only when the site
                    // belongs to a container and the name is not empty.
                    _site.Name = _name;
                }
            }
        }

        /// <summary>
        /// Updates the component in the client renderer.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// button1.Text = "Hello World!"; 
        /// button1.Update(); // forces a rendering 
        /// </code>
        /// </example>
        public virtual void Update()
        {
            if (DataGridView != null)
            {
                ((IWisejComponent)this).IsDirty = true;
                // At design time the grid is also updated, so the change shows up in the designer
                // right away.
                if (((IWisejComponent)this).DesignMode)
                    DataGridView.Update();
            }
        }

        /// <summary>
        /// Sends the specified property to the configuration object and 
        /// forces its update on the client application.
        /// </summary>
        /// <param name="property">The property name to update.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal void Update(string property)
        {
            IWisejComponent _this = (IWisejComponent)this;

            if (_this.Configuration != null)
            {
                // Deleting the cached property from the configuration makes it part of the next
                // update sent to the client.
                _this.Configuration.Delete(property);
            }

            Update();
        }

        /// <summary>
        /// OnAddReferences override in classes that manage CellTemplates or other managed references for the DataGridViewCell.
        /// </summary>
        /// <param name="list">The list that receives the referenced components.</param>
        protected virtual void OnAddReferences(IList list)
        {
            // The editor and any header control are added as references so they are handled
            // together with the column.
            IWisejControl editor = EditorInternal;
            if (editor != null)
                list.Add(editor);

            // if the header requires a control, add it to the references
            if (HasHeaderCell)
            {
                Control control = HeaderCell.Control;
                if (control != null)
                    list.Add(control);
            }
        }

        #endregion

    }
}
