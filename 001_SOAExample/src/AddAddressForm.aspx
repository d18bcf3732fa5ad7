<%@ Page Language="C#" AutoEventWireup="false" Inherits="SOAExample.AddAddressForm" %>
<html>
<head><title>Add address</title></head>
<body>
	<form id="AddAddressForm" method="post" runat="server">
		<p>Street: <asp:TextBox id="StreetTextBox" runat="server" /></p>
		<p>City: <asp:TextBox id="CityTextBox" runat="server" /></p>
		<p>State: <asp:TextBox id="StateTextBox" runat="server" /></p>
		<p>Zip code: <asp:TextBox id="ZipcodeTextBox" runat="server" /></p>
		<p>Country: <asp:TextBox id="CountryTextBox" runat="server" /></p>
		<p><asp:Button id="AddButton" runat="server" Text="Add" /></p>
		<p><asp:Label id="MessageLabel" runat="server" /></p>
	</form>
</body>
</html>
