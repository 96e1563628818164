<%@ Application Inherits="SELSARO.HBBB.Web.Global" Language="C#" %>
