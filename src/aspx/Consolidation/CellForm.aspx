<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.CellForm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并报表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// The consolidated report or adjustment table of the chosen sheet: the cells ReportService.GetConsolidateString gives, as a table.
window.addEventListener('load', function () {
	var a = function (key) { return GetAssistantData('ReportCell', key); };
	HbbbReportCells('CellArea', 'GetConsolidateString', { period: a('Period'), sampleID: a('SampleID'), sheetIDString: a('SheetID'), aliaString: a('Alias'), version: a('Version'), strConnString: '' });
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><input id="Print" type="button" value="打印"> <input id="ExportExcel" type="button" value="导出"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<input id="AliasToCoor" type="hidden" runat="server">
<input id="SampleXmlData" type="hidden" runat="server">
<div id="CellArea"></div>
</form>
</body>
</html>
