namespace SOAExample.Services.Address {
	using System.Web;
	using System.Web.Services;
	using SOAExample.WebReferences.MappingService;


	/// <summary>
	/// Web service that adds coordinates to an address by calling the mapping web service.
	/// </summary>
	public class AddressService : System.Web.Services.WebService {
		private System.ComponentModel.IContainer components = null;

		public AddressService()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private void InitializeComponent()
		{}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[WebMethod]
		public Address add(Address address){
			// A new mapping proxy is made on each call. Zipcode is passed in the zip position, so
			// the argument order must match geocode's parameters.
			SOAExample.WebReferences.MappingService.LatitudeLongitudePoint point = new SOAExample.WebReferences.MappingService.MappingService().geocode(address.Street, address.City, address.State, address.Zipcode, address.Country);

			// populate the address with latitude and longitude
			address.Latitude = point.Latitude;
			address.Longitude = point.Longitude;

			// Returns the same Address that came in, with only Latitude and Longitude changed. ID
			// and the text fields come back as sent.
			return address;
		}
	}
}
