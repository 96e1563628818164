<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.VoucherTemplate.EditVoucherTemplate" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>抵销分录模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/voucher.js"></script>
<script>
// 保存：新模板调 InsertSingleVoucherTemplate（答“号&日期&时间戳”），已有的调 UpdateSingleVoucherTemplate（答新的时间戳）
function SaveTemplate() {
	var id = GetAssistantData('VoucherTemplate', 'TemplateID') || '';
	var firm = GetAssistantData('VoucherTemplate', 'FirmCode');
	var head = '<VoucherTemplateData>' + VoucherElement('VoucherTemplate', { VoucherID: id || '0', VoucherCode: document.getElementById('txtCode').value, VoucherName: document.getElementById('txtName').value,
		FirmCode: firm, Type: '', DateFill: document.getElementById('txtCreateDate').value, Filler: document.getElementById('txtFiller').value, VoucherTimeStamp: GetAssistantData('VoucherTemplate', 'Stamp') || '' }) + '</VoucherTemplateData>';
	var items = VoucherLinesXml('ItemTable', 'VoucherItemTemplateData', 'VoucherItemTemplate', 'Summary', { ItemID: '0', VoucherID: id || '0' });
	var reply = VoucherService(id ? 'UpdateSingleVoucherTemplate' : 'InsertSingleVoucherTemplate', { firmCode: firm, voucherList: head, voucherItemList: items });
	var message = '保存失败。';
	if (reply && reply.indexOf('Exception&') == 0) {
		message = reply.substring(10);
	} else if (reply && !id) {
		var parts = reply.split('&');
		SetAssistantData('VoucherTemplate', 'TemplateID', parts[0]);
		SetAssistantData('VoucherTemplate', 'Stamp', parts[2]);
		document.getElementById('txtCreateDate').value = parts[1];
		message = '保存成功。';
	} else if (reply) {
		SetAssistantData('VoucherTemplate', 'Stamp', reply);
		message = '保存成功。';
	}
	document.getElementById('lblMessage').innerHTML = HbbbHtml(message);
}
window.addEventListener('load', function () {
	VoucherShowLines('ItemTable', document.getElementById('txtVoucherAndItemData').value, 'Summary');
	VoucherAddLine('ItemTable');
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblAddTitle" runat="server">新增抵销分录模板</asp:Label><asp:Label id="lblModiTitle" runat="server">修改抵销分录模板</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="Label14" runat="server">模板编码：</asp:Label></td><td><asp:TextBox id="txtCode" runat="server" MaxLength="30"></asp:TextBox></td>
<td align="right"><asp:Label id="Label13" runat="server">模板名称：</asp:Label></td><td><asp:TextBox id="txtName" runat="server" MaxLength="50"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="Label7" runat="server">单位：</asp:Label></td><td><asp:TextBox id="txtFirm" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="Label9" runat="server">填制人：</asp:Label></td><td><asp:TextBox id="txtFiller" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="Label12" runat="server">日期：</asp:Label></td><td><asp:TextBox id="txtCreateDate" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
</table>
<table id="ItemTable" border="1" cellspacing="0" cellpadding="2"><tr><th>科目编码</th><th>摘要</th><th>借方金额</th><th>贷方金额</th><th>科目名称</th></tr></table>
<p><input type="button" value="增加一行" onclick="VoucherAddLine('ItemTable')"> <input id="btnSave" type="button" value="保存" onclick="SaveTemplate()"> <a class="cmd" href="VoucherTemplateList.aspx">返回</a></p>
<input id="txtVoucherAndItemData" type="hidden" runat="server">
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
