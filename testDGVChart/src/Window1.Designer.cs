using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using Wisej.Web;

namespace testDGVChart
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class Window1 : global::Wisej.Web.Form
	{
		public class Test
		{
			public Test()
			{
				_Name = "";
			}
			string _Name ;
			public string Name
			{
				get
				{
					return _Name;
				}
				set
				{
					_Name = value;
				}
			}
		}
		private BindingList<Test> mServerList;
	
		//Form overrides dispose to clean up the component list.
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && (this.components != null))
				    this.components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	
		//Required by the Windows Form Designer
		private global::System.ComponentModel.IContainer components;
	
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			this.DataGridView1 = new global::Wisej.Web.DataGridView();
			this.colName = new global::Wisej.Web.DataGridViewTextBoxColumn();
			this.TestBindingSource = new global::Wisej.Web.BindingSource(this.components);
			this.Column0 = new global::Wisej.Web.DataGridViewColumn();
			((global::System.ComponentModel.ISupportInitialize)this.DataGridView1).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.TestBindingSource).BeginInit();
			this.SuspendLayout();
			//
			//DataGridView1
			//
			this.DataGridView1.AutoGenerateColumns = false;
			this.DataGridView1.Columns.AddRange(new DataGridViewColumn[] {this.colName, this.Column0});
            this.DataGridView1.DataSource = this.TestBindingSource;
            this.DataGridView1.Location = new global::System.Drawing.Point(56, 41);
			this.DataGridView1.Name = "DataGridView1";
            this.DataGridView1.Size = new global::System.Drawing.Size(487, 244);
			this.DataGridView1.TabIndex = 0;
			//
			//colName
			//
			this.colName.DataPropertyName = "Name";
			this.colName.HeaderText = "Name";
			this.colName.Name = "colName";
			//
			//TestBindingSource
			//
			this.TestBindingSource.DataSource = typeof(Test);
			//
			//Column0
			//
			this.Column0.HeaderText = "Column0";
			this.Column0.Name = "Column0";
			//
			//Window1
			//
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(7f, 16f);
			this.AutoScaleMode = global::Wisej.Web.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(613, 432);
			this.Controls.Add(this.DataGridView1);
			this.Name = "Window1";
			
			this.Text = "Window1";
			((global::System.ComponentModel.ISupportInitialize)this.DataGridView1).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.TestBindingSource).EndInit();
			this.ResumeLayout(false);
		}
		private global::Wisej.Web.DataGridView _DataGridView1;
	
		internal virtual global::Wisej.Web.DataGridView DataGridView1
		{
			get
			{
				return this._DataGridView1;
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._DataGridView1 = value;
			}
		}
		private global::Wisej.Web.BindingSource _TestBindingSource;
	
		internal virtual global::Wisej.Web.BindingSource TestBindingSource
		{
			get
			{
				return this._TestBindingSource;
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._TestBindingSource = value;
			}
		}
		
		private global::Wisej.Web.DataGridViewColumn _Column0;
		
		private global::Wisej.Web.DataGridViewColumn Column0
		{
			get
			{
				return this._Column0;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Column0 = value;
			}
		}

		private global::Wisej.Web.DataGridViewTextBoxColumn _colName;
		
		private global::Wisej.Web.DataGridViewTextBoxColumn colName
		{
			get
			{
				return this._colName;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._colName = value;
			}
		}
	}
}
