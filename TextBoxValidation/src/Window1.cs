/*
 * Collects a customer's full name, city, age and phone number, checking each text box when it is
 * about to lose focus. The constructor attaches one Validating handler per box. A failed check
 * sets Cancel so focus stays in the box, and the shared ErrorProvider shows a message; a passing
 * check clears that message with an empty string. Every handler, and OnLoad beforehand, copies the
 * box's Invalid property into the bordered label beside it. The buttons open a second form modally
 * or exit the application.
 */
using Wisej.Base;
using Wisej.Web;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace TextBoxValidation {
	public class Window1 : Wisej.Web.Form {
		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox txtFullName;
		private TextBox txtCity;
		private ErrorProvider errProvider;
		private Label label4;
		private TextBox txtAge;
		private TextBox txtPhone;
		private Button btnOK;
		private System.ComponentModel.IContainer components = null;
		private Button btnDGV;
		private Label lblFullNameIsValid;
		private Label label5;
		private Label lblCityIsValid;
		private Label lblAgeIsValid;
		private Label lblPhoneIsValid;

		public Window1() {
			InitializeComponent();
			
			// Hook the Validating events.
			txtFullName.Validating += txtFullName_Validating;
			txtFullName.Validated += txtFullName_Validated;
			txtCity.Validating += txtCity_Validating;
			txtAge.Validating += txtAge_Validating;
			txtPhone.Validating += txtPhone_Validating;

			// Click handlers for button controls.
			btnOK.Click += btnOK_Click;
			btnDGV.Click += btnDGV_Click;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.txtFullName.Focus();

			// The labels show the Invalid values before any validation has run.
			this.lblFullNameIsValid.Text = this.txtFullName.Invalid.ToString();
			this.lblCityIsValid.Text = this.txtCity.Invalid.ToString();
			this.lblAgeIsValid.Text = this.txtAge.Invalid.ToString();
			this.lblPhoneIsValid.Text = this.txtPhone.Invalid.ToString();
		}

		#region Validation/Event Handlers

		/// <summary>
		/// Text made only of spaces, such as "   ", trims to length 0 and fails; any other
		/// character passes.
		/// </summary>
		void txtFullName_Validating(object sender, CancelEventArgs e) {
			// The validation.  Not valid if 0 length (just spaces).
			if (txtFullName.Text.Trim().Length == 0) {
				// Cancel moving the focus and show a message.
				e.Cancel = true;
				this.errProvider.SetError(this.txtFullName,
				  "Please enter the full name of the customer.");
			}
			else {
				// There is data in the field.  Make sure to clear any
				// existing error message.
				this.errProvider.SetError(this.txtFullName, "");
			}
			this.lblFullNameIsValid.Text = this.txtFullName.Invalid.ToString();
		}

		void txtFullName_Validated(object sender, EventArgs e) {
		}

		void txtCity_Validating(object sender, CancelEventArgs e) {
			// The validation.  Not valid if 0 length (just spaces).
			if (txtCity.Text.Trim().Length == 0) {
				// Cancel moving the focus and show a message.
				e.Cancel = true;
				this.errProvider.SetError(this.txtCity,
				  "Please enter the customer's city.");
			}
			else
				this.errProvider.SetError(this.txtCity, "");
			this.lblCityIsValid.Text = this.txtCity.Invalid.ToString();
		}

		/// <summary>
		/// Fails whenever IsNumeric rejects the text, so "3.5", "abc" and an empty box all keep
		/// focus here, while "-4" passes.
		/// </summary>
		void txtAge_Validating(object sender, CancelEventArgs e) {
			// The validation.  Not valid if not a interger.
			if (!IsNumeric(txtAge.Text)) {
				// Cancel moving the focus and show a message.
				e.Cancel = true;
				this.errProvider.SetError(this.txtAge,
				  "Please enter the customer's age, as a whole number.");
			}
			else
				this.errProvider.SetError(this.txtAge, "");
			this.lblAgeIsValid.Text = this.txtAge.Invalid.ToString();
		}

		void txtPhone_Validating(object sender, CancelEventArgs e) {
			// The validation.  Not valid if does not exactly ~ regex.
			Match m = Regex.Match(txtPhone.Text, @"\(\d{3}\)\s\d{3}-\d{4}$");
			if (!m.Success) {
				// Cancel moving the focus and show a message.
				e.Cancel = true;
				this.errProvider.SetError(this.txtPhone,
				  "Please enter the customer's phone number " +
				  "in the format (nnn) nnn-nnnn.");
			}
			else
				this.errProvider.SetError(this.txtPhone, "");
			this.lblPhoneIsValid.Text = this.txtPhone.Invalid.ToString();
		}

		/// <summary>
		/// Int32.Parse throws for null, for text that is not a whole number, and for values outside
		/// the Int32 range such as "3000000000"; the catch turns each of those into false.
		/// Surrounding spaces, as in " 42 ", are accepted.
		/// </summary>
		private bool IsNumeric(string strText) {
			try {
				int numTest = Int32.Parse(strText);
				return true;
			}
			catch (Exception) {
				return false;
			}
		}

		#endregion

		private void btnDGV_Click(object sender, EventArgs e) {
			Window2 frm = new Window2();
			// ShowDialog opens Window2 modally over this form.
			frm.ShowDialog();
		}

		void btnOK_Click(object sender, EventArgs e) {
			Application.Exit();
		}
		
		#region IUserControl Implementation
		/// <summary>
		/// The ErrorProvider was created with this container, so disposing the container also
		/// disposes it.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);

		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.txtFullName = new TextBox();
			this.txtCity = new TextBox();
			this.errProvider = new ErrorProvider(this.components);
			this.label4 = new Label();
			this.txtAge = new TextBox();
			this.txtPhone = new TextBox();
			this.btnOK = new Button();
			this.btnDGV = new Button();
			this.lblFullNameIsValid = new Label();
			this.label5 = new Label();
			this.lblCityIsValid = new Label();
			this.lblAgeIsValid = new Label();
			this.lblPhoneIsValid = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(34, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(69, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Full Name";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(34, 70);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(30, 20);
			this.label2.TabIndex = 1;
			this.label2.Text = "City";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(34, 99);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(33, 20);
			this.label3.TabIndex = 2;
			this.label3.Text = "Age";
			// 
			// txtFullName
			// 
			this.txtFullName.InvalidMessage = "hello, not valid";
			this.txtFullName.Location = new System.Drawing.Point(151, 40);
			this.txtFullName.Name = "txtFullName";
			this.txtFullName.Size = new System.Drawing.Size(152, 22);
			this.txtFullName.TabIndex = 3;
			// 
			// txtCity
			// 
			this.txtCity.Location = new System.Drawing.Point(151, 68);
			this.txtCity.Name = "txtCity";
			this.txtCity.Size = new System.Drawing.Size(152, 22);
			this.txtCity.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(34, 124);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(98, 20);
			this.label4.TabIndex = 5;
			this.label4.Text = "Phone Number";
			// 
			// txtAge
			// 
			this.txtAge.Location = new System.Drawing.Point(151, 96);
			this.txtAge.Name = "txtAge";
			this.txtAge.Size = new System.Drawing.Size(152, 22);
			this.txtAge.TabIndex = 6;
			// 
			// txtPhone
			// 
			this.txtPhone.Location = new System.Drawing.Point(151, 124);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(151, 22);
			this.txtPhone.TabIndex = 7;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(151, 161);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(152, 26);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			// 
			// btnDGV
			// 
			this.btnDGV.Location = new System.Drawing.Point(151, 240);
			this.btnDGV.Name = "btnDGV";
			this.btnDGV.Size = new System.Drawing.Size(151, 26);
			this.btnDGV.TabIndex = 9;
			this.btnDGV.Text = "DataGridView";
			// 
			// lblFullNameIsValid
			// 
			this.lblFullNameIsValid.AutoSize = false;
			this.lblFullNameIsValid.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.lblFullNameIsValid.Location = new System.Drawing.Point(326, 40);
			this.lblFullNameIsValid.Name = "lblFullNameIsValid";
			this.lblFullNameIsValid.Size = new System.Drawing.Size(119, 20);
			this.lblFullNameIsValid.TabIndex = 10;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(326, 3);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(139, 20);
			this.label5.TabIndex = 11;
			this.label5.Text = "Invalid Property Value";
			// 
			// lblCityIsValid
			// 
			this.lblCityIsValid.AutoSize = false;
			this.lblCityIsValid.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.lblCityIsValid.Location = new System.Drawing.Point(326, 70);
			this.lblCityIsValid.Name = "lblCityIsValid";
			this.lblCityIsValid.Size = new System.Drawing.Size(119, 20);
			this.lblCityIsValid.TabIndex = 12;
			// 
			// lblAgeIsValid
			// 
			this.lblAgeIsValid.AutoSize = false;
			this.lblAgeIsValid.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.lblAgeIsValid.Location = new System.Drawing.Point(326, 99);
			this.lblAgeIsValid.Name = "lblAgeIsValid";
			this.lblAgeIsValid.Size = new System.Drawing.Size(119, 20);
			this.lblAgeIsValid.TabIndex = 13;
			// 
			// lblPhoneIsValid
			// 
			this.lblPhoneIsValid.AutoSize = false;
			this.lblPhoneIsValid.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.lblPhoneIsValid.Location = new System.Drawing.Point(326, 126);
			this.lblPhoneIsValid.Name = "lblPhoneIsValid";
			this.lblPhoneIsValid.Size = new System.Drawing.Size(119, 20);
			this.lblPhoneIsValid.TabIndex = 14;
			// 
			// Window1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 17F);
			this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(491, 310);
			this.Controls.Add(this.lblPhoneIsValid);
			this.Controls.Add(this.lblAgeIsValid);
			this.Controls.Add(this.lblCityIsValid);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblFullNameIsValid);
			this.Controls.Add(this.btnDGV);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtPhone);
			this.Controls.Add(this.txtAge);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtCity);
			this.Controls.Add(this.txtFullName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "Window1";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Window1";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}

	static class Program {

		static void Main() {
			// The entry point builds this form and shows it.
			Window1 w = new Window1();
			w.Show();
		}
	}
}
