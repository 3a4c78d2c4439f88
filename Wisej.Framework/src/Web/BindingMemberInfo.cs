using System;

namespace Wisej.Web {
	/// <summary>
	/// Contains information that enables a <see cref="Binding"/> to resolve a data binding to either the
	/// property of an object or the property of the current object in a list of objects.
	/// </summary>
	public struct BindingMemberInfo {

		private string _dataList;
		private string _dataField;

		/// <summary>
		/// Represents an empty <see cref="BindingMemberInfo"/>.
		/// </summary>
		public static readonly BindingMemberInfo Empty = new BindingMemberInfo(null);

		/// <summary>
		/// Initializes a new instance of the <see cref="BindingMemberInfo"/> class.
		/// </summary>
		/// <param name="dataMember">A navigation path that resolves to either the property of an object or the property of the current object in a list of objects.</param>
		public BindingMemberInfo(string dataMember) {
			dataMember = dataMember ?? "";

			// the field is the text after the last dot, the path is the text before it.
			int lastDot = dataMember.LastIndexOf('.');
			if (lastDot != -1) {
				_dataList = dataMember.Substring(0, lastDot);
				_dataField = dataMember.Substring(lastDot + 1);
			}
			else {
				_dataList = "";
				_dataField = dataMember;
			}
		}

		/// <summary>
		/// Gets the property name, or the property name of the current object in a list of objects.
		/// </summary>
		public string BindingField => _dataField ?? "";

		/// <summary>
		/// Gets the property name, or the navigation path to the list or object that holds the property.
		/// </summary>
		public string BindingPath => _dataList ?? "";

		/// <summary>
		/// Gets the information that is used to resolve the data binding.
		/// </summary>
		public string BindingMember => this.BindingPath.Length > 0 ? this.BindingPath + "." + this.BindingField : this.BindingField;

		/// <summary>
		/// Determines whether the specified object has the same binding member, ignoring case.
		/// </summary>
		public override bool Equals(object otherObject) {
			if (otherObject is BindingMemberInfo other)
				return string.Equals(this.BindingMember, other.BindingMember, StringComparison.OrdinalIgnoreCase);

			return false;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		public override int GetHashCode() {
			return this.BindingMember.ToUpperInvariant().GetHashCode();
		}
	}
}
