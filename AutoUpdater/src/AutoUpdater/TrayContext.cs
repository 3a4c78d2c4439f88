/*
 * Runs the updater as a tray icon with no main window. The constructor creates the icon and its
 * menu, hooks the update manager's new-build event, and starts the manager. A detected build opens
 * the update form with the manager. Menu commands open the update form, open the settings panel,
 * open the builds page or quit. The manager is stopped when the icon is disposed, when the UI
 * thread exits, or on Quit.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Wisej.AutoUpdater.Controllers;
using Wisej.AutoUpdater.Properties;
using Wisej.AutoUpdater.View;


namespace Wisej.AutoUpdater
{
    /// <summary>
    /// This class should be created and passed into Application.Run( ... )
    /// </summary>
    public class TrayContext : ApplicationContext
    {

        /// <summary>
        /// Exists for the whole life of the context; its menu is the one strip built by TrayMenu in
        /// the constructor.
        /// </summary>
        private NotifyIcon tryIcon;
        /// <summary>
        /// Owned by this context and passed to UpdateForm when a build is detected.
        /// </summary>
        UpdateManager updateManager = new UpdateManager();

        #region Constructor
        public TrayContext()
        {
            // TrayMenu builds a new strip on every read, so the strip attached here is the only
            // one in use.
            tryIcon = new NotifyIcon()
            {
                Icon = Resources.TrayIcon,
                ContextMenuStrip = TrayMenu,
                Text = "Wisej Auto Updater",
                Visible = true
            };

            tryIcon.Click += TryIcon_Click;
            tryIcon.Disposed += TryIcon_Disposed;

            // Subscribed before Start, so any detection raised once Start runs reaches the
            // handler.
            updateManager.NewBuildDetected += UpdateManager_NewBuildDetected;

            // If Start throws, the error is shown and an exit is requested, but the constructor
            // still continues and hooks ThreadExit.
            try
            {
                updateManager.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Auto Updater Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }

            // Handle the ThreadExit event to know when the application is exiting.
            ThreadExit += TrayContext_ThreadExit; 
        #endregion
        }

        private void TrayContext_ThreadExit(object sender, EventArgs e)
        {
            // Hiding the icon keeps it from staying in the notification area once the process is
            // gone.
            updateManager.Stop();
            tryIcon.Visible = false;
        }

        /// <summary>
        /// Disposing the icon also ends the application, stopping the manager first.
        /// </summary>
        private void TryIcon_Disposed(object sender, EventArgs e)
        {
            updateManager.Stop();
            Application.Exit();
        }

        /// <summary>
        /// Gives the form the manager so it can list the builds that were found.
        /// </summary>
        private void UpdateManager_NewBuildDetected(object sender, EventArgs e)
        {
            UpdateForm.ShowBuilds(updateManager);
        }

        private void TryIcon_Click(object sender, EventArgs e)
        {
            // Show the context menu manually; where NotifyIcon lacks ShowContextMenu (Mono), show the strip at the mouse.
            var showContextMenu = typeof(NotifyIcon)
                .GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
            // ShowContextMenu is the non-public method that opens the menu on a right-click;
            // calling it here makes a left click open the same menu.
            if (showContextMenu != null)
                showContextMenu.Invoke(tryIcon, null);
            else
                tryIcon.ContextMenuStrip.Show(Control.MousePosition);
        }

        #region TrayMenu
        /// <summary>
        /// Builds three menu items, a separator and a button, and wires their Click handlers.
        /// </summary>
        private ContextMenuStrip TrayMenu
        {
            get
            {
                ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
                ToolStripMenuItem checkToolStripMenuItem = new ToolStripMenuItem();
                ToolStripMenuItem propertiesToolStripMenuItem = new ToolStripMenuItem();
                ToolStripMenuItem quitToolStripMenuItem = new ToolStripMenuItem();
                ToolStripButton viewAllBuilds = new ToolStripButton();

                // 
                // trayContextMenu
                // 
                contextMenuStrip.AutoClose = true;
                contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                                                    checkToolStripMenuItem,
                                                    propertiesToolStripMenuItem,
                                                    quitToolStripMenuItem,
                                                    new ToolStripSeparator(),
                                                    viewAllBuilds});
                contextMenuStrip.Name = "tryContextMenu";
                // 
                // checkToolStripMenuItem
                // 
                checkToolStripMenuItem.Image = Resources.Synchronize;
                checkToolStripMenuItem.Name = "checkToolStripMenuItem";
                checkToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
                checkToolStripMenuItem.Text = "Check...";
                checkToolStripMenuItem.Click += CheckToolStripMenuItem_Click;
                // 
                // propertiesToolStripMenuItem
                // 
                propertiesToolStripMenuItem.Image = Resources.Settings;
                propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
                propertiesToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
                propertiesToolStripMenuItem.Text = "Settings...";
                propertiesToolStripMenuItem.Click += PropertiesToolStripMenuItem_Click;
                // 
                // quitToolStripMenuItem
                // 
                quitToolStripMenuItem.Image = Resources.CloseWindow;
                quitToolStripMenuItem.Name = "quitToolStripMenuItem";
                quitToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
                quitToolStripMenuItem.Text = "Quit";
                quitToolStripMenuItem.Click += QuitToolStripMenuItem_Click;
                
                // Unlike the menu items above, this button has no image, name or fixed size set.
                viewAllBuilds.Text = "View All Builds...";
                viewAllBuilds.Click += ViewAllBuilds_Click;

                return contextMenuStrip;
            }
        }

        private void ViewAllBuilds_Click(object sender, EventArgs e)
        {
            // Opens the builds page in the system's default handler for the URL.
            System.Diagnostics.Process.Start("http://vendor.example/builds");
        }

        /// <summary>
        /// Shows the update form.
        /// </summary>
        private void CheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateForm.ShowForm();
        }

        /// <summary>
        /// Shows the settings panel.
        /// </summary>
        private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateForm.ShowSettingsPanel();
        }

        /// <summary>
        /// Stops the update manager and exits.
        /// </summary>
        private void QuitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same steps as the ThreadExit handler, done before the exit is requested.
            updateManager.Stop();
            tryIcon.Visible = false;
            Application.Exit();
        } 
        #endregion
    }
}
