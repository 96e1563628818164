<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.IndexSearches.IndexSearchesRpt" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>查询结果</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px} .ReadOnlyTxt{background:#eeeeee} table.SearchesResult{border-collapse:collapse;margin-top:8px}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/searches.js"></script>
<script>window.addEventListener("load", function () { HbbbElement("spanTitle").textContent = GetAssistantData("SearchesPara", "SearchesTypeName") || ""; SearchesDraw(); });</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">查询结果</asp:Label></h3>
<p><asp:Label id="lblFirmTitle" runat="server" Font-Bold="True"></asp:Label>　<span id="spanTitle"></span></p>
<p><asp:Label id="Label2" runat="server">计算方法：</asp:Label><asp:DropDownList id="drpSearchesType" runat="server" AutoPostBack="True">
<asp:ListItem Value="Normal">数值</asp:ListItem><asp:ListItem Value="FixRate">定基比</asp:ListItem><asp:ListItem Value="LoopRate">环比</asp:ListItem></asp:DropDownList></p>
<input type="hidden" id="txtResultXmlData" runat="server">
<input type="hidden" id="txtTotalDataString" runat="server">
<div id="divResult"></div>
</form>
</body>
</html>
