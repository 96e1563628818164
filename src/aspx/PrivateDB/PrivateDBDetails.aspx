<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.PrivateDB.DBParasDetails" %>
<%@ Register TagPrefix="uc1" TagName="DBParas" Src="DBParas.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>私有数据库</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue} .ReadOnlyTxt{background:#eeeeee}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:DBParas id="DBParasOperDetail" runat="server"></uc1:DBParas>
<p><asp:Button id="btnReturn" runat="server" Text="返回" CausesValidation="False"></asp:Button></p>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>
