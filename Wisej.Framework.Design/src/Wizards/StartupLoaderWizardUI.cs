/*
 * A modal dialog lets the user choose an SVG loader image. ShowDialog stores an automation object
 * and a template folder, returning Cancel without showing the form when either is missing. On
 * Load, the dialog renders each SVG in that folder as a clickable 64x64 thumbnail and preselects
 * "0.svg". Clicking a thumbnail, or picking a file with the custom button, assigns LoaderFullPath.
 * That setter rerenders the preview.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Wisej.Design.Wizards
{
	internal class StartupLoaderWizardUI : Form
	{
		private string _loaderFullPath;
		private string templatePath;
		private object automationObject;

		private System.ComponentModel.IContainer components;
		private Button buttonCancel;
		private Button buttonOK;
		private FlowLayoutPanel flowLayoutPanel1;
		private Label label1;
		private PictureBox pictureBoxPreview;
		private Button buttonCustom;

		/// <summary>
		/// Initializes a new instance of the <see cref="StartupLoaderWizardUI"/> class.
		/// </summary>
		public StartupLoaderWizardUI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the full path of the selected loader image.
		/// </summary>
		public string LoaderFullPath
		{
			get => this._loaderFullPath;
			// The field is stored first, then the file is read and rendered at 64x64 into the
			// preview.
			set
			{
				this._loaderFullPath = value;
				this.pictureBoxPreview.Image = SvgRenderer.Render(
					File.ReadAllText(value),
					new System.Drawing.Size(64, 64),
					null
				);
			}
		}

		/// <summary>
		/// Shows the UI.
		/// </summary>
		/// <param name="automationObject"></param>
		/// <param name="templatePath"></param>
		/// <returns></returns>
		public DialogResult ShowDialog(object automationObject, string templatePath)
		{
			if (automationObject == null)
			{
				return DialogResult.Cancel;
			}

			// The Load handler builds paths from this folder, so an empty value is turned away
			// here.
			if (string.IsNullOrEmpty(templatePath))
			{
				return DialogResult.Cancel;
			}

			// Both fields must be set before base.ShowDialog, because Load reads templatePath
			// while the form opens.
			this.automationObject = automationObject;
			this.templatePath = templatePath;

			return base.ShowDialog();
		}

		private void buttonCustom_Click(object sender, EventArgs e)
		{
			// CheckFileExists keeps a missing path from reaching the LoaderFullPath setter, which
			// reads the file.
			using (var dlg = new OpenFileDialog()
			{
				Filter = "Image files (*.svg) | *.svg",
				FilterIndex = 0,
				CheckFileExists = true,
				Title = Resources.PickLoaderImageFile
			})
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.LoaderFullPath = dlg.FileName;
				}
			}
		}

		private void StartupLoaderWizardUI_Load(object sender, EventArgs e)
		{
			// The folder is expected to hold "0.svg" as the default choice; without it the
			// setter's file read throws.
			this.LoaderFullPath = Path.Combine(this.templatePath, "0.svg");
			foreach (var file in Directory.GetFiles(this.templatePath, "*.svg"))
			{
				var image = new PictureBox()
				{
					Tag = file,
					Cursor = Cursors.Hand,
					Margin = new Padding(10),
					SizeMode = PictureBoxSizeMode.AutoSize,
					Image = SvgRenderer.Render(File.ReadAllText(file), new System.Drawing.Size(64, 64), null)
				};
				this.flowLayoutPanel1.Controls.Add(image);
				// Each thumbnail's handler uses its own image, so a click selects the file stored
				// in that thumbnail's Tag.
				image.Click += (s, a) =>
				{
					this.LoaderFullPath = (string)image.Tag;
				};
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupLoaderWizardUI));
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.label1 = new Label();
			this.pictureBoxPreview = new PictureBox();
			this.buttonCustom = new Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
			this.flowLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBoxPreview
			// 
			resources.ApplyResources(this.pictureBoxPreview, "pictureBoxPreview");
			this.pictureBoxPreview.BackColor = System.Drawing.Color.White;
			this.pictureBoxPreview.BorderStyle = BorderStyle.FixedSingle;
			this.pictureBoxPreview.Name = "pictureBoxPreview";
			this.pictureBoxPreview.TabStop = false;
			// 
			// buttonCustom
			// 
			resources.ApplyResources(this.buttonCustom, "buttonCustom");
			this.buttonCustom.Name = "buttonCustom";
			this.buttonCustom.UseVisualStyleBackColor = true;
			this.buttonCustom.Click += new EventHandler(this.buttonCustom_Click);
			// 
			// StartupLoaderWizardUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCustom);
			this.Controls.Add(this.pictureBoxPreview);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.Name = "StartupLoaderWizardUI";
			this.Load += new EventHandler(this.StartupLoaderWizardUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

}
