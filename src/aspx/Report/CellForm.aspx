<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.CellForm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>报表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
// The notice button opens the assignment notice of the sample for the operating firm.
window.addEventListener('load', function () {
	var b = document.getElementById('ReportNotice');
	if (b) { b.onclick = function () { window.open('ReportNotice.aspx?SampleID=' + encodeURIComponent(GetAssistantData('ReportCell', 'SampleID')) + '&ReportFirmCode=' + encodeURIComponent(GetAssistantData('ReportCell', 'OperateFirmCode')), 'ReportNotice', 'width=600,height=420'); }; }
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><input id="RepealButton" type="button" value="撤销" runat="server">
<input id="Print" type="button" value="打印" runat="server">
<input id="ReportNotice" type="button" value="通知单" runat="server">
<input id="GetForwardReport" type="button" value="取上期数" runat="server">
<input id="GetData" type="button" value="取数" runat="server">
<input id="RedoButton" type="button" value="重做" runat="server">
<input id="RemoveOldFirm" type="button" value="清除旧单位" runat="server">
<input id="Calculate" type="button" value="计算" runat="server">
<input id="Save" type="button" value="保存" runat="server">
<input id="GetForwardReportCon" type="button" value="取上期合并数" runat="server">
<input id="ExportExcel" type="button" value="导出" runat="server"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<input id="AliasToCoor" type="hidden" runat="server">
<input id="CoverXmlData" type="hidden" runat="server">
<input id="SampleXmlData" type="hidden" runat="server">
<input id="InvestData" type="hidden" runat="server">
<input id="InnerData" type="hidden" runat="server">
<input id="SaleData" type="hidden" runat="server">
<input id="Devalue" type="hidden" runat="server">
<input id="txtFormulaData" type="hidden" runat="server">
<div id="CellArea">报表的单元格由表格控件显示和编辑，数据经 service/ReportService.asmx 读取和保存。</div>
</form>
</body>
</html>
