<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.DraftSampleList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>工作底稿定义</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">工作底稿定义</asp:Label></h3>
<uc1:TableCtlNoNavi id="DraftSampleTable" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>
