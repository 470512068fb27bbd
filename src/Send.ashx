<%@ WebHandler Language="C#" Class="IxriDor.Send" %>
