/*
	Follow these steps to use the address web service to populate latitude and longitude based on address.
		1. Create address web service
			a. Create address web service that takes an uncoded address as a parameter.
			b. Within the address web service, call the mapping service "geocode" method passing in the address details.
			c. Populate the uncoded address's latitude and longitude with the response from the mapping service.
		2. Create mapping service
			a. Create a mapping service that takes an uncoded address as a parameter.
			b. Within the mapping service, call an implementation of a mapping service - in this case call the Yahoo Geocode service.
			c. Return the latitude and longitude returned from a call to the external mapping service.
*/

using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using SOAExample.WebReferences.AddressService;

namespace SOAExample{
	/// <summary>
	/// Page where a user enters an address; on submit it asks the address service to geocode it and
	/// shows the coordinates.
	/// </summary>
	public class AddAddressForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox CityTextBox;
		protected System.Web.UI.WebControls.TextBox StateTextBox;
		protected System.Web.UI.WebControls.TextBox ZipcodeTextBox;
		protected System.Web.UI.WebControls.TextBox CountryTextBox;
		protected System.Web.UI.WebControls.Button AddButton;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.TextBox StreetTextBox;

		private void Page_Load(object sender, System.EventArgs e){
		
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Click and Load handlers are wired in InitializeComponent before the base OnInit
			// runs, so they are in place before the page raises its events.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Client proxy for the address web service, created once for each page instance, which
		/// means once for each request.
		/// </summary>
		private SOAExample.WebReferences.AddressService.AddressService addressService = new SOAExample.WebReferences.AddressService.AddressService();

		/// <summary>
		/// Builds an Address from the text boxes and sends it to the address service, which fills
		/// in Latitude and Longitude. A failure in either service comes back as an exception, so
		/// the success message is set only when the call returns.
		/// </summary>
		private void AddButton_Click(object sender, System.EventArgs e){
			Address address = new Address();
			// Trimming keeps stray spaces out of the values that end up URL-encoded in the
			// geocoding request.
			address.Street = StreetTextBox.Text.Trim();
			address.City = CityTextBox.Text.Trim();
			address.State = StateTextBox.Text.Trim();
			address.Zipcode = ZipcodeTextBox.Text.Trim();
			address.Country = CountryTextBox.Text.Trim();

			// call the address web service to create an address with latitude and longitude
			address = addressService.add(address);

			// show results
			MessageLabel.Text = "Successfully added address: lat=" + address.Latitude + ", long=" + address.Longitude;
		}
	}
}
