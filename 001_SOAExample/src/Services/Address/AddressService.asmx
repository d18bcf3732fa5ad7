<%@ WebService Language="C#" Class="SOAExample.Services.Address.AddressService" %>
