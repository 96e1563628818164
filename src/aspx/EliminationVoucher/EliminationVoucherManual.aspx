<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.EliminationVoucherManual" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/voucher.js"></script>
<title>手工抵销分录</title>
<script>
// 实例的手工分录（编码 1）：有就读出，保存时新建（InsertSingleManualEliminationVoucher）或修改（UpdateSingleManualEliminationVoucher）
var voucher = null;
function A(key) { return GetAssistantData('EliminationVoucher', key); }
function Show(reply) {
	var doc = new DOMParser().parseFromString(reply, 'text/xml');
	var head = doc.getElementsByTagName('EliminationVoucher')[0];
	voucher = { id: head.getAttribute('EliminationVoucherID'), code: head.getAttribute('VoucherCode'), stamp: head.getAttribute('VoucherTimeStamp'), status: head.getAttribute('Status') };
	document.getElementById('txtVoucherCode').value = voucher.code;
	document.getElementById('txtCreateDate').value = head.getAttribute('DateFill');
	document.getElementById('txtStatus').value = voucher.status == 'F' ? '作废' : '有效';
	var table = document.getElementById('ItemTable');
	while (table.rows.length > 1) { table.deleteRow(1); }
	VoucherShowLines('ItemTable', new XMLSerializer().serializeToString(doc.getElementsByTagName('EliminationVoucherItemData')[0]), 'VoucherSummary');
	VoucherAddLine('ItemTable');
}
function SaveVoucher() {
	var head = '<EliminationVoucherData>' + VoucherElement('EliminationVoucher', { EliminationVoucherID: voucher ? voucher.id : '1', ConsolidateInstanceID: A('InstanceID'), VoucherCode: voucher ? voucher.code : '1',
		VoucherSort: 'M', EliminationRelateID: '0', Status: voucher ? voucher.status : 'T', DateFill: '', Filler: A('Filler'), FirmCode: A('FirmCode'), FirmName: A('FirmName'), VoucherTimeStamp: voucher ? voucher.stamp : '' }) + '</EliminationVoucherData>';
	var items = VoucherLinesXml('ItemTable', 'EliminationVoucherItemData', 'EliminationVoucherItem', 'VoucherSummary', { VoucherItemID: '0', EliminationVoucherID: voucher ? voucher.id : '1' });
	var reply = VoucherService(voucher ? 'UpdateSingleManualEliminationVoucher' : 'InsertSingleManualEliminationVoucher', { sampleID: A('SampleID'), voucherList: head, voucherItemList: items });
	if (reply && reply.indexOf('Exception&') != 0) { Show(reply); }
	document.getElementById('Info').innerHTML = HbbbHtml(!reply ? '保存失败。' : reply.indexOf('Exception&') == 0 ? reply.substring(10) : '保存成功。');
}
// 选择模板：SelectVoucherTemplate.aspx 交回模板号，其分录行换进表格
function ChooseTemplate() {
	var popup = window.open('../VoucherTemplate/SelectVoucherTemplate.aspx', 'SelectVoucherTemplate', 'width=600,height=400,resizable=yes,scrollbars=yes');
	var timer = setInterval(function () {
		var value;
		try { value = popup.returnValue; } catch (e) { value = undefined; }
		if (typeof value === 'string' && value !== '') {
			clearInterval(timer);
			var reply = VoucherService('GetSingleVoucherTemplateByVoucherID', { firmCode: A('FirmCode'), voucherID: value });
			var table = document.getElementById('ItemTable');
			while (table.rows.length > 1) { table.deleteRow(1); }
			VoucherShowLines('ItemTable', reply, 'Summary');
			VoucherAddLine('ItemTable');
		} else if (popup.closed) { clearInterval(timer); }
	}, 10);
}
// 另存为模板：SaveAsVoucherTemplate.aspx 交回“编码&名称”
function SaveAsTemplate() {
	var popup = window.open('../VoucherTemplate/SaveAsVoucherTemplate.aspx', 'SaveAsVoucherTemplate', 'width=500,height=360,resizable=yes');
	var timer = setInterval(function () {
		var value;
		try { value = popup.returnValue; } catch (e) { value = undefined; }
		if (typeof value === 'string' && value !== '') {
			clearInterval(timer);
			var parts = value.split('&');
			var head = '<VoucherTemplateData>' + VoucherElement('VoucherTemplate', { VoucherID: '0', VoucherCode: parts[0], VoucherName: parts[1], FirmCode: A('FirmCode'), Type: '', DateFill: '', Filler: A('Filler'), VoucherTimeStamp: '' }) + '</VoucherTemplateData>';
			var reply = VoucherService('InsertSingleVoucherTemplate', { firmCode: A('FirmCode'), voucherList: head, voucherItemList: VoucherLinesXml('ItemTable', 'VoucherItemTemplateData', 'VoucherItemTemplate', 'Summary', { ItemID: '0', VoucherID: '0' }) });
			document.getElementById('Info').innerHTML = HbbbHtml(!reply ? '保存模板失败。' : reply.indexOf('Exception&') == 0 ? reply.substring(10) : '已另存为模板。');
		} else if (popup.closed) { clearInterval(timer); }
	}, 10);
}
window.addEventListener('load', function () {
	document.getElementById('txtPeriod').value = A('During');
	document.getElementById('txtFirm').value = A('FirmName');
	document.getElementById('txtUser').value = A('Filler');
	document.getElementById('txtVoucherSort').value = '手工';
	var reply = A('HasManualVoucher') == 'T' ? VoucherService('GetSingleEliminationVoucherBySortCodeAndInstance', { sampleID: A('SampleID'), instanceID: A('InstanceID'), firmCode: A('FirmCode'), voucherSort: 'M', voucherCode: '1' }) : null;
	if (reply) { Show(reply); } else { VoucherAddLine('ItemTable'); VoucherAddLine('ItemTable'); }
});
</script>
</head>
<body>
<form id="CellForm" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">手工抵销分录</asp:Label></h3>
<p><asp:Label id="Label9" runat="server">合并分类：</asp:Label><asp:TextBox id="txtSortName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label10" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label11" runat="server">单位：</asp:Label><asp:TextBox id="txtFirm" runat="server" ReadOnly="True"></asp:TextBox></p>
<p><asp:Label id="Label12" runat="server">编码：</asp:Label><asp:TextBox id="txtVoucherCode" runat="server" ReadOnly="True" Columns="6"></asp:TextBox>
<asp:Label id="Label13" runat="server">类别：</asp:Label><asp:TextBox id="txtVoucherSort" runat="server" ReadOnly="True" Columns="6"></asp:TextBox>
<asp:Label id="Label14" runat="server">日期：</asp:Label><asp:TextBox id="txtCreateDate" runat="server" ReadOnly="True" Columns="12"></asp:TextBox>
<asp:Label id="Label7" runat="server">填制人：</asp:Label><asp:TextBox id="txtUser" runat="server" ReadOnly="True" Columns="10"></asp:TextBox>
<asp:TextBox id="txtStatus" runat="server" ReadOnly="True" Columns="6"></asp:TextBox></p>
<table id="ItemTable" border="1" cellspacing="0" cellpadding="2"><tr><th>科目编码</th><th>摘要</th><th>借方金额</th><th>贷方金额</th><th>科目名称</th></tr></table>
<p><input type="button" value="增加一行" onclick="VoucherAddLine('ItemTable')"> <input type="button" value="保存" onclick="SaveVoucher()">
<input type="button" value="选择模板" onclick="ChooseTemplate()"> <input type="button" value="另存为模板" onclick="SaveAsTemplate()"> <span id="Info"></span></p>
</form>
</body>
</html>
