<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.ClearSampleLock" %>
