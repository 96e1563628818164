<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.QueryExpandTotal" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>展开汇总</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="LabTitle" runat="server">展开汇总</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">编制单位：</asp:Label><asp:TextBox id="txtBZFirmName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label2" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriodShow" runat="server" ReadOnly="True"></asp:TextBox>
<input id="ExportExcel" type="button" value="导出" runat="server"></p>
<input id="txtShowData" type="hidden" runat="server"><input id="Hidden1" type="hidden" runat="server"><input id="txtOperFirmName" type="hidden" runat="server">
<input id="txtTotalSortID" type="hidden" runat="server"><input id="txtChinesePeriod" type="hidden" runat="server">
</form>
</body>
</html>
