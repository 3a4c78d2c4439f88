/*
 * Wraps an existing DataSourceProviderService, forwarding most calls to it and reporting both
 * adding and configuring data sources as supported. When a sited Windows Forms BindingSource is
 * added, it is removed from the host container and replaced by a Wisej.Web.BindingSource with the
 * same DataSource and DataMember and the same site name, before the wrapped service is notified.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.Windows.Forms;

namespace Wisej.Core.Design {
	internal class WisejDataSourceProviderService : DataSourceProviderService {
		IDesignerHost host;
		DataSourceProviderService service;

		public WisejDataSourceProviderService(DataSourceProviderService service, IDesignerHost host) {
			this.host = host;
			this.service = service;
		}

		public override bool SupportsAddNewDataSource {
			get {
				return true;
			}
		}
		 
		public override bool SupportsConfigureDataSource {
			get {
				return true;
			}
		}

		 public override object AddDataSourceInstance(IDesignerHost host, DataSourceDescriptor descriptor) {
			return service.AddDataSourceInstance(host, descriptor);
		}
		 
		public override DataSourceGroupCollection GetDataSources() {
			return service.GetDataSources();
		}
		 
		/// <summary>
		/// Errors from the wrapped add-new dialog are shown in a message box, and null is returned
		/// instead of rethrowing.
		/// </summary>
		public override DataSourceGroup InvokeAddNewDataSource(IWin32Window parentWindow, FormStartPosition startPosition) {
			try {
				return service.InvokeAddNewDataSource(parentWindow, startPosition);
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}

			return null;
		}
		 
		public override bool InvokeConfigureDataSource(IWin32Window parentWindow, FormStartPosition startPosition, DataSourceDescriptor descriptor) {
			return service.InvokeConfigureDataSource(parentWindow, startPosition, descriptor);
		}

		public override void NotifyDataSourceComponentAdded(object dataSource) {
			var bs = dataSource as BindingSource;
			if (bs != null) {
				var component = bs as Component;
				if (component != null) {
					if (component.Site != null) {
						var container = component.Container;
						var name = component.Site.Name;
						// remove from container.
						host.Container.Remove(component);
						// add wisej binding source.
						var nbs = new Wisej.Web.BindingSource(bs.DataSource, bs.DataMember);
						// The replacement joins the container captured before removal, then takes
						// over the removed component's site name.
						container.Add(nbs);
						nbs.Site.Name = name;
						component.Site = nbs.Site;
						dataSource = nbs;
					}
				}
			}
			// After a swap, dataSource refers to the Wisej replacement, so that is what the
			// wrapped service is told about.
			service.NotifyDataSourceComponentAdded(dataSource);
		}
	}
}
