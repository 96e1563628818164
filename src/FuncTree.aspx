<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.FuncTree" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>功能</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:13px} ul{padding-left:16px;margin:2px} li{list-style:none;margin:2px 0} summary{cursor:pointer}</style></head>
<body>
<form id="Form1" method="post" runat="server">
<iewc:TreeView id="TreeView1" runat="server"></iewc:TreeView>
</form>
</body>
</html>
