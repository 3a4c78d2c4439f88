using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
#if !DESIGN
using System.Web;
#endif
using System.ComponentModel.Design;
using System.Linq;
using Wisej.Base;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Displays a <see cref="TreeView"/> as a combo box.
	/// </summary>
	[Designer("Wisej.Design.TreeViewComboBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[DefaultProperty("Nodes")]
	[DefaultEvent("SelectedItemChanged")]
	[ToolboxItem(true)]
	[SRDescription(nameof(SR.DescriptionTreeViewComboBox))]
	[ToolboxBitmap(typeof(TreeViewComboBox))]
	[ApiCategory("Lists & Grids")]
	public class TreeViewComboBox : UserComboBox
	{
		#region Constructors

		public TreeViewComboBox()
			: base()
		{
			this.DropDownControl = new TreeView() { SelectionMode = SelectionMode.One };
			base.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the embedded <see cref="TreeView"/>.
		/// </summary>
		[Browsable(false)]
		public TreeView TreeView
		{
			get { return (TreeView)this.DropDownControl; }
		}

		/// <summary>
		/// Gets or sets the <see cref="DropDownControl"/> used as the combo box drop down.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control DropDownControl
		{
			get { return base.DropDownControl; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("value");

				if (base.DropDownControl != value)
				{
					var old = this.TreeView;
					if (old != null)
					{
						old.KeyDown -= this.NewTreeView_KeyDown;
						old.AfterSelect -= this.TreeView_AfterSelect;
						old.NodeMouseDoubleClick -= this.NewTreeView_NodeMouseDoubleClick;
					}
					var _new = (TreeView)value;
					_new.Height = this.DropDownHeight;
					_new.KeyDown += this.NewTreeView_KeyDown;
					_new.AfterSelect += this.TreeView_AfterSelect;
					_new.NodeMouseDoubleClick += this.NewTreeView_NodeMouseDoubleClick;

					base.DropDownControl = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating the selected item in the drop down.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNode SelectedItem
		{
			get { return this.TreeView.SelectedNode; }
			set { this.TreeView.SelectedNode = value; }
		}

		/// <summary>
		/// Gets or sets the index index of the selected item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ComboBoxSelectedIndexDescr))]
		public override int SelectedIndex
		{
			get 
			{
				var index = 0;
				return this.GetSelectedNodeIndex(this.Nodes, this.SelectedItem, ref index);
			}
			set
			{
				if (value < -1)
					throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidArgument", "SelectedIndex", value));

				var index = value;
				this.SetSelectedNodeByIndex(this.Nodes, ref index);
			}
		}

        private bool SetSelectedNodeByIndex(TreeNodeCollection nodes, ref int index)
        {
			if (index == -1)
			{
				this.TreeView.SelectedNode = null;
				return true;
			}

            foreach (TreeNode node in nodes)
            {
				if (index == 0)
				{
					this.TreeView.SelectedNode = node;
					return true;
				}
				index--;

				if (node.NodeCount > 0 && this.SetSelectedNodeByIndex(node.Nodes, ref index))
					return true;
            }

			return false;
        }

        private int GetSelectedNodeIndex(TreeNodeCollection nodes, TreeNode selectedNode, ref int index)
        {
			if (selectedNode == null)
				return -1;

            foreach (TreeNode node in nodes)
            {
                if (node == selectedNode)
				   return index;

				index++;

				if (node.NodeCount > 0 && this.GetSelectedNodeIndex(node.Nodes, selectedNode, ref index) > -1)
                    return index;
            }

			return -1;
        }

        /// <summary>
        /// Gets or sets the text that is displayed in the editable field of the ComboBox object.
        /// </summary>
        /// <value>The text to display in the editable field of the ComboBox.</value>
        /// <remarks>
        /// See the derived classes documentation to see how Text is used.
        /// </remarks>
        [Localizable(false)]
        [Browsable(false)]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return this.TextInternal;
            }
            set
            {
                value = value ?? string.Empty;
                if (this.TextInternal != value)
                {
                    this.TextInternal = value;

                    this.Update();
                    this.OnTextChanged(EventArgs.Empty);
                }
            }
        }

        #region Hide immutable in the designer

        /// <summary>
        /// Gets or sets the data source for this <see cref="T:Wisej.Web.UserComboBox" />.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object DataSource
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Gets or sets the property to use as the visual representation of the items in the list.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string DisplayMember
        {
            get { return base.DisplayMember; }
            set { base.DisplayMember = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the property to use when binding to the underlying <see cref="T:System.Windows.Forms.ComboBox.ObjectCollection" />.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ValueMember
        {
            get { return base.ValueMember; }
            set { base.ValueMember = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the property to use when binding to the underlying <see cref="T:System.Windows.Forms.ComboBox.ObjectCollection" />.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string IconMember
        {
            get { return base.IconMember; }
            set { base.IconMember = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the property to use when binding to the underlying <see cref="T:System.Windows.Forms.ComboBox.ObjectCollection" />.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ToolTipMember
        {
            get { return base.ToolTipMember; }
            set { base.ToolTipMember = value; }
        }

        /// <summary>
        /// Gets or sets the format-specifier characters that indicate how a value is to be displayed.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormatProvider FormatInfo
        {
            get { return base.FormatInfo; }
            set { base.FormatInfo = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the string used to format the <see cref="P:Wisej.Web.ComboBox.DisplayMember" /> property.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FormatString
        {
            get { return base.FormatString; }
            set { base.FormatString = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the formatting is applied to the <see cref="P:Wisej.Web.ComboBox.DisplayMember" /> property.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FormattingEnabled
        {
            get { return base.FormattingEnabled; }
            set { base.FormattingEnabled = value; }
        }

        /// <summary>
        /// Gets whether the ComboBox can be rendered using the <b>HTML</b> formatting.
        /// <para/>
        /// When this property is set to true it is the responsibility of the developer to make sure that 
        /// the rendered HTML is safe from code injection attacks.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AllowHtml
        {
            get { return base.AllowHtml; }
            set { base.AllowHtml = value; }
        }

        /// <summary>
        /// Gets or sets whether the text box displays spelling/grammar mistakes and offers suggestions to fix them.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool SpellCheck
        {
            get { return base.SpellCheck; }
            set { base.SpellCheck = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the automatic completion feature is enabled.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AutoCompleteMode AutoCompleteMode
        {
            get { return base.AutoCompleteMode; }
            set { base.AutoCompleteMode = value; }
        }

        /// <summary>
        /// Gets the style of the <see cref="T:Wisej.Web.TreeViewComboBox" />.
        /// </summary>
        [DefaultValue(ComboBoxStyle.DropDownList)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ComboBoxStyle DropDownStyle
        {
			get { return ComboBoxStyle.DropDownList;}
            set {}
        }

        #endregion

        /// <summary>
        /// Gets the collection of items to display in the combo box.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ObjectCollection Items
        {
            get	{ return null; }
        }

		/// <summary>
		/// Gets the collection of tree nodes assigned to the tree view.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewNodesDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Localizable(true)]
		public TreeNodeCollection Nodes
		{
			get { return this.TreeView.Nodes; }
		}

		/// <summary>
		/// Sets the image list for the tree node control.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageListDescr))]
		public ImageList ImageList
		{
			get { return this.TreeView.ImageList; }
			set { this.TreeView.ImageList = value; }
		}

		/// <summary>
		/// Gets or sets the index of the default image to use for Treeview nodes.
		/// </summary>
		[TypeConverter(typeof(ImageIndexConverter))]
		[DefaultValue(-1)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageIndexDescr))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("ImageList")]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Localizable(true)]
		public int ImageIndex
		{
			get { return this.TreeView.ImageIndex; }
			set { this.TreeView.ImageIndex = value; }
		}

		/// <summary>
		/// Gets or sets the key of the default image to use for Treeview nodes.
		/// </summary>
		[TypeConverter(typeof(ImageKeyConverter))]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageKeyDescr))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("ImageList")]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Localizable(true)]
		public string ImageKey
		{
			get { return this.TreeView.ImageKey; }
			set { this.TreeView.ImageKey = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether all of the <see cref="Nodes"/> the combo box sorted.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewSortedDescr))]
		public override bool Sorted
		{
			get { return this.TreeView.Sorted; }
			set { this.TreeView.Sorted = value; }
		}

		/// <summary>
		/// Gets or sets the sorter responsible for sorting individual <see cref="Nodes"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewNodeSorterDescr))]
		public IComparer<TreeNode> TreeViewNodeSorter
		{
			get { return this.TreeView.TreeViewNodeSorter; }
			set { this.TreeView.TreeViewNodeSorter = value; }
		}

		/// <summary>
		/// Gets or sets a value indictating whether or not the TreeView will manage the children 
		/// nodes in virtual mode and load the nodes only when they become visible.
		/// <para/>
		/// Enabling this mode can have a dramatic effect in the number of Nodes loaded in memory.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewVirtualScrollDescr))]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool VirtualScroll
		{
			get { return this.TreeView.VirtualScroll; }
			set { this.TreeView.VirtualScroll = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the number of Items to send initially with IDataLoader LoadData.
		/// This property is used only in VirtualScroll mode. It is ignored otherwise.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.TreeViewPrefetchItemsDescr))]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int PrefetchItems
		{
			get { return this.TreeView.PrefetchItems; }
			set { this.TreeView.PrefetchItems = value; }
		}

		#endregion

        #region Event Handlers

		/// <summary>
		/// Closes the drop down when the user hits ESC, TAB or ENTER.
		/// </summary>
		private void NewTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
				case Keys.Return:
				case Keys.Tab:
					this.DroppedDown = false;
					break;
			}
		}
		
		/// <summary>
		/// Closes the drop down when the user double-clicks a node.
		/// </summary>
		private void NewTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			this.DroppedDown = false;
		}

		/// <summary>
		/// Closes the drop down when a TreeNode is selected by the user and update the Text to the selected node text.
		/// </summary>
		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{			
			this.UpdateText();
			this.OnSelectedItemChanged(EventArgs.Empty);
			this.OnSelectedIndexChanged(EventArgs.Empty);
			if (e.Action == TreeViewAction.ByMouse)
			{
				this.DroppedDown = false;
			}
		}
		
		#endregion

		#region Helper Methods

		/// <summary>
		/// Updates the <see cref="Text"/> with the text of the selected <see cref="TreeNode"/>.
		/// </summary>
		private void UpdateText()
		{
			this.Text = this.TreeView.SelectedNode?.Text ?? string.Empty;
        }

		#endregion
	}
}
