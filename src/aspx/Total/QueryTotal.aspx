<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.QueryTotal" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>汇总表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// The summed report of the period (the cells ReportService.GetTotalString gives) as a table, or the firms that have not reported.
window.addEventListener('load', function () {
	var a = function (key) { return GetAssistantData('ReportCell', key); };
	if (a('CancelFirmList')) { document.getElementById('CellArea').textContent = '未上报的单位：' + a('CancelFirmList'); return; }
	HbbbReportCells('CellArea', 'GetTotalString', { totalSortID: a('TotalSortID'), period: a('Period') });
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><input id="ExportExcel" type="button" value="导出" runat="server"></p>
<input id="txtFormulaData" type="hidden" runat="server"><input id="AliasToCoor" type="hidden" runat="server">
<div id="CellArea"></div>
</form>
</body>
</html>
