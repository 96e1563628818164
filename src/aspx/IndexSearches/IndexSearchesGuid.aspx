<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.IndexSearches.IndexSearchesGuid" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>指标查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px} .ReadOnlyTxt{background:#eeeeee} table.SearchesResult{border-collapse:collapse;margin-top:8px}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/searches.js"></script>
</head>
<body onload="SearchesGuideLoad()">
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">指标查询</asp:Label></h3>
<table>
<tr><td><asp:Label id="Label2" runat="server">样表：</asp:Label></td><td><asp:DropDownList id="drpSample" runat="server"></asp:DropDownList>
<asp:CheckBox id="chkVolve" runat="server" Text="委托的样表" Enabled="False"></asp:CheckBox></td></tr>
<tr><td><asp:Label id="Label3" runat="server">期间类型：</asp:Label></td><td><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:TextBox id="txtSampleTypeList" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label5" runat="server">查询表名：</asp:Label></td><td><asp:TextBox id="txtSearchesTable" runat="server"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label4" runat="server">计算方法：</asp:Label></td><td><select id="selAnalyType"><option value="Normal">数值</option><option value="FixRate">定基比</option><option value="LoopRate">环比</option></select></td></tr>
<tr><td valign="top"><asp:Label id="Label12" runat="server">查询方式：</asp:Label></td><td>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByFirmTimeIndex.aspx" checked><asp:Label id="Label6" runat="server">按单位：横向期间，纵向指标</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByFirmIndexTime.aspx"><asp:Label id="Label7" runat="server">按单位：横向指标，纵向期间</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByIndexFirmTime.aspx"><asp:Label id="Label8" runat="server">按指标：横向单位，纵向期间</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByIndexTimeFirm.aspx"><asp:Label id="Label9" runat="server">按指标：横向期间，纵向单位</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByTimeFirmIndex.aspx"><asp:Label id="Label10" runat="server">按期间：横向单位，纵向指标</asp:Label></label><br>
<label><input type="radio" name="SearchesKind" value="IndexSearchesByTimeIndexFirm.aspx"><asp:Label id="Label11" runat="server">按期间：横向指标，纵向单位</asp:Label></label><br>
</td></tr>
</table>
<p><asp:Button id="Button1" runat="server" Text="下一步" OnClientClick="return SearchesGo();"></asp:Button></p>
</form>
</body>
</html>
