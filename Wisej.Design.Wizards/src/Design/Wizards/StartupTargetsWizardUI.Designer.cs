using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Wisej.Design.Wizards
{
    internal class StartupTargetsWizardUI : System.Windows.Forms.Form
    {
        System.Windows.Forms.Label labelSelectTargets;
        System.Windows.Forms.Label labelDescription;
        System.Windows.Forms.Button buttonOK;
        System.Windows.Forms.PictureBox pictureLogo;
        System.Windows.Forms.Label labelTargetFrameworks;
        System.Windows.Forms.Label labelAddViewport;
        System.Windows.Forms.Label labelViewportDescription;
        System.Windows.Forms.CheckBox checkBoxViewport;
        System.Windows.Forms.Label labelDockerDescription;
        System.Windows.Forms.Label labelDocker;
        System.Windows.Forms.CheckBox checkBoxAddDocker;
        System.Windows.Forms.CheckBox checkBoxConfigureSSL;
        System.Windows.Forms.Label labelHttpsDescription;
        System.Windows.Forms.Label labelHttps;
        private System.Windows.Forms.ComboBox comboBoxCore;
        private System.Windows.Forms.ComboBox comboBoxFramework;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonCancel;

        // https://support.microsoft.com/en-us/kb/143115
        [DllImport("user32.dll", SetLastError = false)]
        static extern bool EnableWindow(IntPtr hWnd, bool enable);
        [DllImport("user32.dll")]
        static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        public StartupTargetsWizardUI()
        {
            // this call is required for the designer.
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            this.LoadAvailableFrameworks();

            base.OnLoad(e);
        }

        #region Public Methods

        public bool AddNet48Support
        {
            get { return this.comboBoxFramework.SelectedIndex > 0; }
        }

        public bool AddNetCoreSupport
        {
            get { return this.comboBoxCore.SelectedIndex > 0; }
        }

        public string NetCoreVersion
        {
            get { return ((TargetFramework)this.comboBoxCore.SelectedItem).Version; }
        }

        public bool AddDockerSupport
        {
            get { return this.checkBoxAddDocker.Checked; }
        }

        public bool AddViewportMetaTag
        {
            get { return this.checkBoxViewport.Checked; }
        }

        public bool ConfigureSSL
        {
            get { return this.checkBoxConfigureSSL.Checked; }
        }

        public string TargetFrameworks
        {
            get
            {
                var frameworks = new List<string>();
                if (this.comboBoxFramework.SelectedIndex > 0)
                {
                    frameworks.Add(((TargetFramework)this.comboBoxFramework.SelectedItem).Moniker);
                }

                if (this.comboBoxCore.SelectedIndex > 0)
                {
                    var framework = ((TargetFramework)this.comboBoxCore.SelectedItem).Moniker;
                    frameworks.Add(framework + "-windows");
                    frameworks.Add(framework);
                }

                return string.Join(";", frameworks);
            }
        }
        #endregion

        #region Private Methods

        // mark window as moveable
        private void StartupProjectWizardUI_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
        }

        private const int HTCAPTION = 2;
        private const int WM_NCLBUTTONDOWN = 161;

        private void LoadAvailableFrameworks()
        {
            try
            {
                this.comboBoxFramework.Items.Clear();
                this.comboBoxFramework.Items.AddRange(new[]
                    {
                        new TargetFramework() { Name = "(None)" },
                        new TargetFramework() { Name = ".NET Framework 4.8",
                                                Moniker = "net48",
                                                Version = "4.8" },
                        new TargetFramework() { Name = ".NET Framework 4.8.1",
                                                Moniker = "net481",
                                                Version = "4.8.1" }
                });
                this.comboBoxFramework.SelectedIndex = 2;

                var coreFrameworks = new List<TargetFramework>();
                var x64 = Environment.ExpandEnvironmentVariables("%ProgramW6432%");
                var progFiles = Path.Combine(x64, "dotnet\\sdk");
                coreFrameworks.Add(new TargetFramework() { Name = "(None)" });
                var dirs = Directory.GetDirectories(progFiles);
                foreach (var dir in dirs)
                {
                    var name = Path.GetFileName(dir);
                    if (name.Length > 3)
                    {
                        var parts = name.Split('.');
                        if (parts.Length >= 2)
                        {
                            string version = $"{parts[0]}.{parts[1]}";
                            float ver = 0;
                            float.TryParse(version, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ver);
                            if (ver > 7)
                            {
                                if (coreFrameworks.Exists(t => t.Version == version) == false)
                                    coreFrameworks.Add(new TargetFramework() { Name = ".NET " + version, Version = version, Moniker = "net" + version });
                            }
                        }
                    }
                }
                if (coreFrameworks.Count > 0)
                {
                    this.comboBoxCore.Items.Clear();
                    this.comboBoxCore.Items.AddRange(coreFrameworks.ToArray());
                    this.comboBoxCore.SelectedIndex = 1;
                }
            }
            catch { }
        }

        #endregion

        #region Code generated by the Microsoft Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupTargetsWizardUI));
            this.labelSelectTargets = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.pictureLogo = new System.Windows.Forms.PictureBox();
            this.labelTargetFrameworks = new System.Windows.Forms.Label();
            this.labelAddViewport = new System.Windows.Forms.Label();
            this.labelViewportDescription = new System.Windows.Forms.Label();
            this.checkBoxViewport = new System.Windows.Forms.CheckBox();
            this.labelDockerDescription = new System.Windows.Forms.Label();
            this.labelDocker = new System.Windows.Forms.Label();
            this.checkBoxAddDocker = new System.Windows.Forms.CheckBox();
            this.checkBoxConfigureSSL = new System.Windows.Forms.CheckBox();
            this.labelHttpsDescription = new System.Windows.Forms.Label();
            this.labelHttps = new System.Windows.Forms.Label();
            this.comboBoxCore = new System.Windows.Forms.ComboBox();
            this.comboBoxFramework = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSelectTargets
            // 
            resources.ApplyResources(this.labelSelectTargets, "labelSelectTargets");
            this.labelSelectTargets.Name = "labelSelectTargets";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.ForeColor = System.Drawing.Color.DimGray;
            this.labelDescription.Name = "labelDescription";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // pictureLogo
            // 
            resources.ApplyResources(this.pictureLogo, "pictureLogo");
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.TabStop = false;
            // 
            // labelTargetFrameworks
            // 
            resources.ApplyResources(this.labelTargetFrameworks, "labelTargetFrameworks");
            this.labelTargetFrameworks.Name = "labelTargetFrameworks";
            // 
            // labelAddViewport
            // 
            resources.ApplyResources(this.labelAddViewport, "labelAddViewport");
            this.labelAddViewport.Name = "labelAddViewport";
            // 
            // labelViewportDescription
            // 
            resources.ApplyResources(this.labelViewportDescription, "labelViewportDescription");
            this.labelViewportDescription.ForeColor = System.Drawing.Color.DimGray;
            this.labelViewportDescription.Name = "labelViewportDescription";
            // 
            // checkBoxViewport
            // 
            resources.ApplyResources(this.checkBoxViewport, "checkBoxViewport");
            this.checkBoxViewport.Name = "checkBoxViewport";
            this.checkBoxViewport.UseVisualStyleBackColor = true;
            // 
            // labelDockerDescription
            // 
            resources.ApplyResources(this.labelDockerDescription, "labelDockerDescription");
            this.labelDockerDescription.ForeColor = System.Drawing.Color.DimGray;
            this.labelDockerDescription.Name = "labelDockerDescription";
            // 
            // labelDocker
            // 
            resources.ApplyResources(this.labelDocker, "labelDocker");
            this.labelDocker.Name = "labelDocker";
            // 
            // checkBoxAddDocker
            // 
            resources.ApplyResources(this.checkBoxAddDocker, "checkBoxAddDocker");
            this.checkBoxAddDocker.Name = "checkBoxAddDocker";
            this.checkBoxAddDocker.UseVisualStyleBackColor = true;
            // 
            // checkBoxConfigureSSL
            // 
            resources.ApplyResources(this.checkBoxConfigureSSL, "checkBoxConfigureSSL");
            this.checkBoxConfigureSSL.Name = "checkBoxConfigureSSL";
            this.checkBoxConfigureSSL.UseVisualStyleBackColor = true;
            // 
            // labelHttpsDescription
            // 
            resources.ApplyResources(this.labelHttpsDescription, "labelHttpsDescription");
            this.labelHttpsDescription.ForeColor = System.Drawing.Color.DimGray;
            this.labelHttpsDescription.Name = "labelHttpsDescription";
            // 
            // labelHttps
            // 
            resources.ApplyResources(this.labelHttps, "labelHttps");
            this.labelHttps.Name = "labelHttps";
            // 
            // comboBoxCore
            // 
            resources.ApplyResources(this.comboBoxCore, "comboBoxCore");
            this.comboBoxCore.DisplayMember = "Name";
            this.comboBoxCore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCore.FormattingEnabled = true;
            this.comboBoxCore.Name = "comboBoxCore";
            // 
            // comboBoxFramework
            // 
            resources.ApplyResources(this.comboBoxFramework, "comboBoxFramework");
            this.comboBoxFramework.DisplayMember = "Name";
            this.comboBoxFramework.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFramework.FormattingEnabled = true;
            this.comboBoxFramework.Name = "comboBoxFramework";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // StartupTargetsWizardUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
            this.CancelButton = this.buttonCancel;
            this.ControlBox = false;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxFramework);
            this.Controls.Add(this.comboBoxCore);
            this.Controls.Add(this.checkBoxConfigureSSL);
            this.Controls.Add(this.labelHttpsDescription);
            this.Controls.Add(this.labelHttps);
            this.Controls.Add(this.checkBoxAddDocker);
            this.Controls.Add(this.labelDockerDescription);
            this.Controls.Add(this.labelDocker);
            this.Controls.Add(this.checkBoxViewport);
            this.Controls.Add(this.labelViewportDescription);
            this.Controls.Add(this.labelAddViewport);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.pictureLogo);
            this.Controls.Add(this.labelTargetFrameworks);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelSelectTargets);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartupTargetsWizardUI";
            this.ShowIcon = false;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartupProjectWizardUI_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.comboBoxFramework.SelectedIndex <= 0 && this.comboBoxCore.SelectedIndex <= 0)
                return;

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        #endregion

        private class TargetFramework
        {
            public string Name
            { get; set; }

            public string Version
            { get; set; }

            public string Moniker
            { get; set; }
        }
    }
}
