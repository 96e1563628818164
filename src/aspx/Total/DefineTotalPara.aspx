<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.DefineTotalPara" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>汇总查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// Opens the summed (QueryTotal) or expanded (QueryExpandTotal) report of the chosen sheets and period.
function TotalQuery() {
	var v = function (id) { return document.getElementById(id).value; }, sheets = [];
	var box = document.querySelector('select[id$="Right"]') || document.querySelectorAll('#sheetList select')[1];
	for (var i = 0; box && i < box.options.length; i++) sheets.push(box.options[i].text + ':' + box.options[i].value);
	// The period as the period control gives it: the year with the start month of the half-year, quarter or month (January for a year), or the day.
	var year = document.getElementById('periodCtrl_txtYear'), part = document.querySelector('select[id^="periodCtrl_drp"]'), day = document.getElementById('periodCtrl_txtDate');
	var period = day ? day.value : year.value + '-' + (part ? part.value : '01') + '-01';
	var kind = document.querySelector('input[name="queryKind"]:checked').value;
	window.open((kind == 'E' ? 'QueryExpandTotal.aspx' : 'QueryTotal.aspx') + '?SampleID=' + v('txtSampleID_Hidden') + '&SampleGUID=' + v('txtSampleGuid_Hidden') + '&SampleType=' + v('txtSampleType_Hidden') +
		'&TotalSortID=' + v('txtTotalSortID_Hidden') + '&SelectSheet=' + encodeURIComponent(sheets.join(',')) + '&Period=' + encodeURIComponent(period), '_blank');
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="LabTitle" runat="server">汇总查询</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="Label1" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label2" runat="server">类型：</asp:Label><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="Label3" runat="server">汇总分类：</asp:Label></td><td><asp:TextBox id="txtTotalSortName" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right" valign="top"><asp:Label id="Label4" runat="server">单位：</asp:Label></td><td><select id="listFirm" runat="server" size="6" style="width:260px"></select></td></tr>
<tr><td align="right"><asp:Label id="Label5" runat="server">期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td align="right" valign="top"><asp:Label id="LabSheet" runat="server">表页：</asp:Label></td><td><hbbb:DualListBox id="sheetList" runat="server"></hbbb:DualListBox></td></tr>
<tr><td align="right"><asp:Label id="Label6" runat="server">方式：</asp:Label></td><td><label><input type="radio" name="queryKind" value="T" checked>汇总表</label> <label><input type="radio" name="queryKind" value="E">展开汇总</label></td></tr>
</table>
<input id="txtSampleID" type="hidden" runat="server"><input id="txtTotalSortID" type="hidden" runat="server"><input id="txtQueryType" type="hidden" runat="server">
<input id="txtSampleID_Hidden" type="hidden" runat="server"><input id="txtTotalSortID_Hidden" type="hidden" runat="server"><input id="txtQueryType_Hidden" type="hidden" runat="server">
<input id="txtSampleType_Hidden" type="hidden" runat="server"><input id="txtSampleGuid_Hidden" type="hidden" runat="server">
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
<p><asp:Button id="txtSave" runat="server" Text="查询" OnClientClick="return TotalQuery();"></asp:Button></p>
</form>
</body>
</html>
