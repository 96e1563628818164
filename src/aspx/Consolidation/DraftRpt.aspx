<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.DraftRpt" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并草表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
function hiddensending() { }
// The draft as a table (the uncompressed XML; the spreadsheet control is not rebuilt).
window.addEventListener('load', function () {
	if (document.getElementById('compressedLength').value != ' -1') return;
	var doc = new DOMParser().parseFromString(document.getElementById('xmlDraft').value, 'text/xml'), html = '<table border="1" cellspacing="0" cellpadding="2">';
	var items = doc.getElementsByTagName('DraftItem');
	for (var i = 0; i < items.length; i++) {
		var cells = items[i].childNodes, row = '<tr>';
		for (var j = 0; j < cells.length; j++) row += '<td>' + (cells[j].nodeName == 'Firm' ? cells[j].childNodes[0].textContent + ' ' + cells[j].childNodes[1].textContent : cells[j].textContent) + '</td>';
		html += row + '</tr>';
	}
	document.getElementById('draftTable').innerHTML = html + '</table>';
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><asp:Label id="lblDealFirm" runat="server"></asp:Label> &nbsp; <asp:Label id="lblFisPeriod" runat="server"></asp:Label></p>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<p><asp:Button id="btnPrint" runat="server" Text="打印"></asp:Button> <asp:Button id="btnNext" runat="server" Text="下一页"></asp:Button> <input id="Button1" type="button" value="返回" runat="server" onclick="location.href='DraftQuery.aspx'"></p>
<input id="xmlDraft" type="hidden" runat="server"><input id="draftType" type="hidden" runat="server"><input id="Hidden2" type="hidden" runat="server">
<input id="compressedLength" type="hidden" runat="server"><input id="FirmNameList" type="hidden" runat="server"><input id="pageCount" type="hidden" runat="server">
<div id="draftTable"></div>
</form>
</body>
</html>
