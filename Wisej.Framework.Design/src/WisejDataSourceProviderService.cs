using System;
using System.ComponentModel;
using System.ComponentModel.Design.Data;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design {

	/// <summary>
	///  Handles connecting to Visual Studio 2005's datasource providers at
	///  design time.
	/// </summary>
	internal class WisejDataSourceProviderService : DataSourceProviderService {

		/// <summary>
		/// The wrapped designer service; every member except NotifyDataSourceComponentAdded
		/// forwards to it unchanged.
		/// </summary>
		DataSourceProviderService service;

		//Constructor
		public WisejDataSourceProviderService(DataSourceProviderService service) {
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

		//Add instance of data component
		public override object AddDataSourceInstance(System.ComponentModel.Design.IDesignerHost host, DataSourceDescriptor descriptor) {
			return service.AddDataSourceInstance(host, descriptor);
		}

		//Get Data sources
		public override DataSourceGroupCollection GetDataSources() {
			return service.GetDataSources();
		}

		public override DataSourceGroup InvokeAddNewDataSource(IWin32Window parentWindow, FormStartPosition startPosition) {
			// A failure in the add-data-source wizard is logged and reported as null instead of
			// reaching the designer.
			try {
				return service.InvokeAddNewDataSource(parentWindow, startPosition);
			} catch(Exception ex) {
				LogManager.Log(ex);
			}

			return null;
		}

		public override bool InvokeConfigureDataSource(IWin32Window parentWindow, FormStartPosition startPosition, DataSourceDescriptor descriptor) {
			return service.InvokeConfigureDataSource(parentWindow, startPosition, descriptor);
		}

		public override void NotifyDataSourceComponentAdded(object dataSource) {

			// replace force the Windows.Forms.BindingSource with the Wisej.BindingSource
			// otherwise the Wisej.CurrencyManager will not be compatible with the Windows.Forms.BindingSource
			if (dataSource is System.Windows.Forms.BindingSource) {
				var bindingSource = (System.Windows.Forms.BindingSource)dataSource;
				var component = bindingSource as Component;

				// Only sited components are swapped; an unsited source is passed on as it came.
				if (component?.Site != null) {
					var container = component.Container;
					var siteName = component.Site.Name;

					// remove the Windows.BindingSource
					container.Remove(component);

					// replace with Wisej.BindingSource
					var newBindingSource = new Wisej.Web.BindingSource(bindingSource.DataSource, bindingSource.DataMember);
					// Added without a name and renamed afterwards, since Site exists only after
					// Add and the old name is free once the original has been removed.
					container.Add(newBindingSource);

					// copy the name from the removed instance
					newBindingSource.Site.Name = siteName;
					component.Site = newBindingSource.Site;

					// Listeners are notified with the replacement, not the original.
					dataSource = newBindingSource;
				}
			}

			service.NotifyDataSourceComponentAdded(dataSource);
		}
	}
}
