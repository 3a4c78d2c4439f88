using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public partial class ListView
	{
		/// <summary>
		/// Represents a collection of ColumnHeader controls in a ListView control.
		/// </summary>
		[ListBindable(false)]
		[Editor("Wisej.Web.Design.ColumnHeaderCollectionEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public partial class ColumnHeaderCollection : IList, IList<ColumnHeader>
		{
			ListView listView;
			SynchronizedList<ColumnHeader> columns;

			/// <summary>
			/// Initializes a new instance of the ListView.ColumnHeaderCollection class.
			/// </summary>
			/// <param name="owner">The ListView control that owns this collection.</param>
			public ColumnHeaderCollection(ListView owner)
			{
				this.listView = owner;
				this.IsNew = true;

				this.columns = new SynchronizedList<ColumnHeader>(-1, null, this);
			}

			/// <summary>
			/// Occurs when the columns collection is changed.
			/// </summary>
			public event CollectionChangeEventHandler CollectionChanged;

			/// <summary>
			/// Invokes the <see cref="CollectionChanged"/> event.
			/// </summary>
			/// <param name="e"></param>
			protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
			{
				if (CollectionChanged != null)
					CollectionChanged(this, e);
			}

			/// <summary>
			/// Gets whether the control has been changed since the last time it was saved to the client.
			/// </summary>
			internal bool IsDirty { get; set; }

			/// <summary>
			/// Gets/sets whether the control is new and hasn't been updated since the creation.
			/// </summary>
			internal bool IsNew { get; set; }

			/// <summary>
			/// Gets the number of column headers in the collection.
			/// </summary>
			[Browsable(false)]
			public int Count
			{
				get { return this.columns.Count; }
			}

			/// <summary>
			/// Returns false, the collection is not read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets the ColumnHeader at a specified indexed location in the collection.
			/// </summary>
			public virtual ColumnHeader this[int index]
			{
				get
				{
					if (index < 0 || index >= columns.Count)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
					return columns[index];
				}
			}

			/// <summary>
			/// Gets the ColumnHeader with the specified key.
			/// </summary>
			public virtual ColumnHeader this[string key]
			{
				get
				{
					if (string.IsNullOrEmpty(key))
					{
						return null;
					}

					int index = this.IndexOfKey(key);

					if (index > -1)
					{
						return this[index];
					}

					return null;
				}
			}

			/// <summary>
			/// Removes all items from the collection.
			/// </summary>
			public virtual void Clear()
			{
				Clear(false);
			}

			/// <summary>
			/// Removes all items from the collection and optionally disposes them.
			/// </summary>
			/// <param name="dispose">True to dispose the removed columns.</param>
			public virtual void Clear(bool dispose)
			{
				if (columns.Count > 0)
				{
					// Columns are detached from the ListView before being disposed or cleared.
					for (int i = 0; i < columns.Count; i++)
					{
						columns[i].ListView = null;
					}

					if (dispose)
					{
						// A copy is disposed from because disposing a column could change the
						// list.
						foreach (var column in columns.ToArray())
							column.Dispose();
					}

					// Marked dirty before clearing so the following Update pushes the empty column
					// set; nothing happens, including no event, when already empty.
					this.IsDirty = true;
					columns.Clear();
					listView.Update();
					OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
				}
			}

			/// <summary>
			/// Adds a column to the collection given a string name, width int high and specified aligment.
			/// </summary>
			public virtual ColumnHeader Add(string text, int width, HorizontalAlignment textAlign)
			{
				ColumnHeader column = new ColumnHeader();
				column.Text = text;
				column.Width = width;
				column.TextAlign = textAlign;
				return AddInternal(column);
			}

			/// <summary>
			/// Adds a ColumnHeader to the end of the collection.
			/// </summary>
			public virtual int Add(ColumnHeader header)
			{
				AddInternal(header);
				// Count - 1 is the index of the column just appended by AddInternal.
				return this.Count - 1;
			}

			/// <summary>
			/// Adds a column to the collection given a string name.
			/// </summary>
			public virtual ColumnHeader Add(string text)
			{
				ColumnHeader column = new ColumnHeader();
				column.Text = text;
				return AddInternal(column);
			}

			/// <summary>
			/// Adds a column to the collection given a string name and width.
			/// </summary>
			public virtual ColumnHeader Add(string text, int width)
			{
				ColumnHeader column = new ColumnHeader();
				column.Text = text;
				column.Width = width;
				return AddInternal(column);
			}

			/// <summary>
			/// Adds a column to the collection given a string name and key.
			/// </summary>
			public virtual ColumnHeader Add(string key, string text)
			{
				ColumnHeader column = new ColumnHeader();
				column.Name = key;
				column.Text = text;
				return AddInternal(column);
			}

		}
	}
}
