namespace SOAExample.Services.Address {

	/// <summary>
	/// An address as the address web service takes and returns it; the fields match the proxy's
	/// Address, so that the SOAP messages agree.
	/// </summary>
	public class Address {
		public int ID;
		public string Street;
		public string City;
		public string State;
		public string Zipcode;
		public string Country;
		public double Latitude;
		public double Longitude;
	}
}
