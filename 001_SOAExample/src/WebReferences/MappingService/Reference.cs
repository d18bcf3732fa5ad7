/*
 * Client proxy for the mapping web service, which the address service uses to geocode an address.
 * geocode sends the five address strings as one SOAP document-literal request to Url and returns
 * the LatitudeLongitudePoint that the server built from the geocoder's first result. Begingeocode
 * and Endgeocode split the same call into start and finish.
 */
namespace SOAExample.WebReferences.MappingService {
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.ComponentModel;
	using System.Web.Services;
	
	/// <remarks/>
	[DesignerCategoryAttribute("code")]
	[WebServiceBindingAttribute(Name="MappingServiceSoap", Namespace="http://tempuri.org/")]
	[DebuggerStepThroughAttribute()]
	public class MappingService : System.Web.Services.Protocols.SoapHttpClientProtocol {
		public MappingService() {
			// Hard-coded local endpoint; callers may overwrite Url before calling.
			this.Url = "http://localhost/SOAExample/Services/Mapping/MappingService.asmx";
		}
		
		/// <remarks/>
		[SoapDocumentMethodAttribute("http://tempuri.org/geocode", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public LatitudeLongitudePoint geocode(string street, string city, string state, string zip, string country) {
			// Argument order must match the server's geocode parameters: street, city, state, zip,
			// country.
			object[] results = this.Invoke("geocode", new object[] {
						street,
						city,
						state,
						zip,
						country});
			return ((LatitudeLongitudePoint)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult Begingeocode(string street, string city, string state, string zip, string country, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("geocode", new object[] {
						street,
						city,
						state,
						zip,
						country}, callback, asyncState);
		}
		
		/// <remarks/>
		public LatitudeLongitudePoint Endgeocode(System.IAsyncResult asyncResult) {
			// Takes the IAsyncResult returned by Begingeocode; results[0] is the point.
			object[] results = this.EndInvoke(asyncResult);
			return ((LatitudeLongitudePoint)(results[0]));
		}
	}
	
	/// <remarks/>
	[XmlTypeAttribute(Namespace="http://tempuri.org/")]
	public class LatitudeLongitudePoint {
		
		/// <remarks/>
		public double Latitude;
		
		/// <remarks/>
		public double Longitude;
	}
}
