<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.control.ConsolidateInstanceModule" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../component/PeriodCtrl.ascx" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<script>
// 选择合并母公司：在合并范围（右边列表）中选，ChooseFirm.aspx 以 window.returnValue 交回“编码/名称”
function ConsolidateInstanceChooseFather() {
	var list = GetAssistantData('ConsolidateInstance', 'firmListClientID');
	var right = document.getElementById(list + '_right'), codes = [];
	for (var i = 0; right && i < right.options.length; i++) { codes.push(right.options[i].value); }
	if (codes.length === 0) { alert('请先选择合并范围。'); return; }
	var url = '../../aspx/ConsolidateSort/ChooseFirm.aspx?FirmList=' + encodeURIComponent(codes.join(','))
		+ '&SampleID=' + encodeURIComponent(GetAssistantData('ConsolidateInstance', 'SampleID'))
		+ '&Period=' + encodeURIComponent(GetAssistantData('ConsolidateInstanceModule', 'Period'));
	var popup = window.open(url, 'ChooseFirm', 'width=480,height=420,resizable=yes,scrollbars=yes');
	if (!popup) { return; }
	var timer = setInterval(function () {
		var value;
		try { value = popup.returnValue; } catch (e) { value = undefined; }
		if (typeof value === 'string' && value !== '') {
			clearInterval(timer);
			var i = value.indexOf('/');
			SetAssistantData('ConsolidateInstance', 'FatherFirmCode', value.substring(0, i));
			SetAssistantData('ConsolidateInstance', 'FatherFirmName', value.substring(i + 1));
			document.getElementById(GetAssistantData('ConsolidateInstance', 'FatherFirmNameClientID')).value = value.substring(i + 1);
		} else if (popup.closed) {
			clearInterval(timer);
		}
	}, 10);
}
</script>
<table id="Table1" runat="server" cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;">
	<tr><td align="right"><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" Columns="30"></asp:TextBox>
		<asp:Label id="lblSampleType" runat="server">类型：</asp:Label><asp:TextBox id="txtSampleType" runat="server" Columns="8"></asp:TextBox></td></tr>
	<tr><td align="right"><asp:Label id="lblSortName" runat="server">合并分类：</asp:Label></td><td><asp:TextBox id="txtSortName" runat="server" Columns="30"></asp:TextBox></td></tr>
	<tr><td align="right"><asp:Label id="lblPeriodYear" runat="server">会计期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl>
		<asp:Button id="btnChooseFirmRange" runat="server" Text="按期间取报告单位" CausesValidation="False"></asp:Button> <asp:Label id="lblErrorMsg" runat="server" ForeColor="Red"></asp:Label></td></tr>
	<tr><td align="right" valign="top"><asp:Label id="lblSelectConsoRange" runat="server">合并范围：</asp:Label></td><td><hbbb:TreeListSelect id="firmList" runat="server"></hbbb:TreeListSelect></td></tr>
	<tr><td align="right"><asp:Label id="lblFatherFirmName" runat="server">合并母公司：</asp:Label></td><td><asp:TextBox id="txtFatherName" runat="server" Columns="30"></asp:TextBox>
		<input id="btnRef" type="button" value="选择" runat="server" onclick="ConsolidateInstanceChooseFather()"></td></tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
