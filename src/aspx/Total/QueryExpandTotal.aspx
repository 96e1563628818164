<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.QueryExpandTotal" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>展开汇总</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// The expanded totals (txtShowData: Sheet, Firm and Total with their Index values) as one table per sheet, or the firms that have not reported.
window.addEventListener('load', function () {
	var area = document.getElementById('TotalArea'), cancel = GetAssistantData('ExpandQuery', 'CancelFirmList'), html = '';
	if (cancel) { area.textContent = '未上报的单位：' + cancel; return; }
	var sheets = document.getElementById('txtShowData').value ? new DOMParser().parseFromString(document.getElementById('txtShowData').value, 'text/xml').getElementsByTagName('Sheet') : [];
	for (var i = 0; i < sheets.length; i++) {
		var rows = sheets[i].children, head = '<tr><td>单位</td>';
		html += '<p>' + HbbbHtml(sheets[i].getAttribute('SheetName')) + '</p><table border="1" cellspacing="0" cellpadding="2">';
		for (var j = 0; j < rows.length; j++) {
			var row = '<tr><td>' + (rows[j].nodeName == 'Total' ? '合计' : HbbbHtml(rows[j].getAttribute('FirmName'))) + '</td>';
			for (var k = 0; k < rows[j].children.length; k++) {
				var index = rows[j].children[k];
				if (j == 0) head += '<td>' + HbbbHtml(index.getAttribute('IndexName')) + '</td>';
				row += '<td>' + HbbbHtml(index.getAttribute('IndexValue') || index.getAttribute('TotalValue') || '') + '</td>';
			}
			html += (j == 0 ? head + '</tr>' : '') + row + '</tr>';
		}
		html += '</table>';
	}
	area.innerHTML = html;
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="LabTitle" runat="server">展开汇总</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">编制单位：</asp:Label><asp:TextBox id="txtBZFirmName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label2" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriodShow" runat="server" ReadOnly="True"></asp:TextBox>
<input id="ExportExcel" type="button" value="导出" runat="server"></p>
<input id="txtShowData" type="hidden" runat="server"><input id="Hidden1" type="hidden" runat="server"><input id="txtOperFirmName" type="hidden" runat="server">
<input id="txtTotalSortID" type="hidden" runat="server"><input id="txtChinesePeriod" type="hidden" runat="server">
<div id="TotalArea"></div>
</form>
</body>
</html>
