<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.ConsolidateSort.ReportFirstConsolidateData" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>期初合并数据</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<%-- The cell form was an ActiveX spreadsheet control: it read the hidden fields below and saved the data
     through ../../service/ConsolidateReportService.asmx (UpDateConsolidateReportData). --%>
<form id="CellForm" method="post" runat="server">
<h3>期初合并数据</h3>
<p>样表：<span id="SampleName"></span>　期间：<span id="FirstPeriod"></span></p>
<input id="txtFormulaData" type="hidden" runat="server">
<input id="AliasToCoor" type="hidden" runat="server">
<input id="SheetAttribList" type="hidden" runat="server">
<input id="ReportedData" type="hidden" runat="server">
<p><input type="button" value="关闭" onclick="window.close()"></p>
</form>
<script>
document.getElementById('SampleName').textContent = GetAssistantData('SampleAttrib', 'SampleName');
document.getElementById('FirstPeriod').textContent = GetAssistantData('ConsolidateSort', 'FirstPeriod');
</script>
</body>
</html>
