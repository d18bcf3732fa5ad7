/*
 * Client proxy for the address web service. The page builds an Address, and add serializes it as a
 * SOAP document-literal request, posts it to Url and deserializes the returned Address, which
 * carries the latitude and longitude filled in by the server. Beginadd and Endadd split the same
 * call into start and finish.
 */
namespace SOAExample.WebReferences.AddressService {
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.ComponentModel;
	using System.Web.Services;
	
	/// <remarks/>
	[WebServiceBindingAttribute(Name="AddressServiceSoap", Namespace="http://tempuri.org/")]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	public class AddressService : System.Web.Services.Protocols.SoapHttpClientProtocol {
		public AddressService() {
			// Fixed endpoint; set Url on the instance to target another host.
			this.Url = "http://localhost/SOAExample/Services/Address/AddressService.asmx";
		}
		
		/// <remarks/>
		[SoapDocumentMethodAttribute("http://tempuri.org/add", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public Address add(Address address) {
			// Invoke blocks until the SOAP response arrives; results holds the wrapped return
			// values, with the Address at index zero.
			object[] results = this.Invoke("add", new object[] {
						address});
			return ((Address)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult Beginadd(Address address, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("add", new object[] {
						address}, callback, asyncState);
		}
		
		/// <remarks/>
		public Address Endadd(System.IAsyncResult asyncResult) {
			// Takes the IAsyncResult returned by Beginadd.
			object[] results = this.EndInvoke(asyncResult);
			return ((Address)(results[0]));
		}
	}
	
	/// <remarks/>
	[XmlTypeAttribute(Namespace="http://tempuri.org/")]
	public class Address {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string Street;
		
		/// <remarks/>
		public string City;
		
		/// <remarks/>
		public string State;
		
		/// <remarks/>
		public string Zipcode;
		
		/// <remarks/>
		public string Country;
		
		/// <remarks/>
		public double Latitude;
		
		/// <remarks/>
		public double Longitude;
	}
}
