<%@ WebService Language="C#" Class="SOAExample.Services.Mapping.MappingService" %>
