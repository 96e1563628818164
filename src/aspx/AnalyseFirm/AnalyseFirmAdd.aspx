<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmAdd" %>
<%@ Register TagPrefix="uc1" TagName="AnalyseFirmParas" Src="AnalyseFirmParas.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>增加分析账套</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:AnalyseFirmParas id="AnalyseFirmParasAdd" runat="server"></uc1:AnalyseFirmParas>
<p><asp:Button id="btnSave" runat="server" Text="保存"></asp:Button> <asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>
