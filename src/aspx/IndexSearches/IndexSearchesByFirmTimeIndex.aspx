<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.IndexSearches.IndexSearchesByFirmTimeIndex" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>单位指标查询（横向期间，纵向指标）</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px} .ReadOnlyTxt{background:#eeeeee} table.SearchesResult{border-collapse:collapse;margin-top:8px}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/searches.js"></script>
<script>function HbbbRefReceive(value) { SearchesFirmReceive(value); }</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">单位指标查询（横向期间，纵向指标）</asp:Label></h3>
<table>
<tr><td><asp:Label id="Label2" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:Label id="Label3" runat="server">期间类型：</asp:Label><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt" Columns="4"></asp:TextBox>
<asp:Label id="Label4" runat="server">查询表名：</asp:Label><asp:TextBox id="txtSearchesTable" runat="server"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label8" runat="server">单位或分类：</asp:Label></td><td><asp:TextBox id="txtFirm" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<input type="button" value="选择..." onclick="return SearchesOpenRef('../Ref/FirmSortRef.aspx?Func=INDEX&amp;ShowType=TL&amp;sampleID=' + GetAssistantData('SampleAttrib', 'SampleID'))">
<asp:TextBox id="txtFirmRefValue" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label5" runat="server">起始期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrlStart" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td><asp:Label id="Label6" runat="server">终止期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrlEnd" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td valign="top"><asp:Label id="Label7" runat="server">指标：</asp:Label></td><td><hbbb:TreeListSelect id="TreeLSIndex" runat="server"></hbbb:TreeListSelect></td></tr>
<tr><td><asp:Label id="Label10" runat="server">合计：</asp:Label></td><td><asp:CheckBox id="chkXIsTotal" runat="server" Text="横向合计"></asp:CheckBox> <asp:CheckBox id="chkYIsTotal" runat="server" Text="纵向合计"></asp:CheckBox></td></tr>
</table>
<p><asp:Button id="btnSearches" runat="server" Text="查询" OnClientClick="return SearchesCheckIndex('TreeLSIndex');"></asp:Button></p>
</form>
</body>
</html>
