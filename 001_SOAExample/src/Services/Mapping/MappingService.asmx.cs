namespace SOAExample.Services.Mapping{
	using System;
	using System.Web;
	using System.Configuration;
	using System.Web.Services;
	using System.Xml.Serialization;
	using System.Net;
	using SOAExample.Services.Mapping.Yahoo;

	public class MappingService : System.Web.Services.WebService {
		private System.ComponentModel.IContainer components = null;
		
		public MappingService()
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
			if(disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Calls the external geocoding service over HTTP and returns the coordinates of its first
		/// result. Any failure in the request or the parsing is rethrown as a plain Exception.
		/// </summary>
		[WebMethod]
		public LatitudeLongitudePoint geocode(string street, string city, string state, string zip, string country){
			string urlString = this.createBaseGeocodeURLString(street, city, state, zip, country);

			Uri targetURL = new Uri(urlString);

			LatitudeLongitudePoint point = null;

			// call Yahoo geocode passing in address - return response
			try{
				XmlSerializer resultSetXmlSerializer = new XmlSerializer(typeof(ResultSet));

				WebRequest myWebRequest = WebRequest.Create(targetURL);

				// call the Yahoo API service and get the response, closed once it is read
				ResultSet resultSet;
				using(WebResponse myWebResponse = myWebRequest.GetResponse())
					// deserialize the Yahoo response - note that no error handling is performed here due to the brevity of the test code
					resultSet = (ResultSet)resultSetXmlSerializer.Deserialize(myWebResponse.GetResponseStream());

				// Only the first match is used. If the response has no Result elements, this index
				// throws, and the catch below turns that into a geocode failure.
				ResultType result = resultSet.Result[0];

				// Converts decimal to double through a string. Both steps use the current culture,
				// so the formats agree: 37.416397m becomes "37.416397", which becomes 37.416397.
				point = new LatitudeLongitudePoint(double.Parse(result.Latitude.ToString()), double.Parse(result.Longitude.ToString()));
			}
			catch(Exception e){
				// Only the inner exception's message is kept. Its type and stack trace are not
				// passed on.
				throw new Exception("Failed to geocode address. " + e.Message);
			}

			return point;
		}

		private string createBaseGeocodeURLString(string street, string city, string state, string zip, string country){
			// The base URL and the application id come from appSettings under these two keys. Both
			// must be set for the request URL to be valid.
			string mapServiceURL = System.Configuration.ConfigurationSettings.AppSettings["MappingService.YahooMapServiceGeocodeBaseURL"];

			mapServiceURL = mapServiceURL + "?appid=" + System.Configuration.ConfigurationSettings.AppSettings["MappingService.YahooMapServiceApplicationID"];

			// Each value is URL-encoded, so spaces, "&" and "#" in user input can't break the
			// query string.
			mapServiceURL = mapServiceURL + "&street=" + HttpUtility.UrlEncode(street);

			mapServiceURL = mapServiceURL + "&city=" + HttpUtility.UrlEncode(city);

			mapServiceURL = mapServiceURL + "&state=" + HttpUtility.UrlEncode(state);

			// Zip and country are added only when they are non-empty. Street, city and state are
			// always sent, even when empty.
			if(zip != null && zip.Length > 0){
				mapServiceURL = mapServiceURL + "&zip=" + HttpUtility.UrlEncode(zip);
			}

			if(country != null && country.Length > 0){
				mapServiceURL = mapServiceURL + "&country=" + HttpUtility.UrlEncode(country);
			}

			return mapServiceURL;
		}
	}

}
