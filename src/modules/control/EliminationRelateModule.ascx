<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.control.EliminationRelateModule" %>
<script>
// 科目参照：ConsolidateItemRef.aspx 以 window.returnValue 交回“编码&名称&折抵汇总表名”，编码写入隐藏框，“编码名称”写入显示框
function HbbbItemRef(show, hidden) {
	var popup = window.open('../Ref/ConsolidateItemRef.aspx?Status=1&SelectType=LeafTree', 'ConsolidateItemRef', 'width=420,height=480,resizable=yes,scrollbars=yes');
	if (!popup) { return; }
	var timer = setInterval(function () {
		var value;
		try { value = popup.returnValue; } catch (e) { value = undefined; }
		if (typeof value === 'string' && value !== '') {
			clearInterval(timer);
			var parts = value.split('&');
			document.getElementById(hidden).value = parts[0];
			document.getElementById(show).value = parts[0] + (parts[1] || '');
		} else if (popup.closed) {
			clearInterval(timer);
		}
	}, 10);
}
</script>
<table cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;">
	<tr><td align="right"><asp:Label id="lblTradeName" runat="server">抵销关系名称：</asp:Label></td><td><asp:TextBox id="txtNameC" runat="server" Columns="40" MaxLength="50"></asp:TextBox>
		<asp:RequiredFieldValidator id="reqNameC" runat="server" ControlToValidate="txtNameC" Display="Dynamic" ErrorMessage="请输入抵销关系名称。">*</asp:RequiredFieldValidator></td></tr>
	<tr><td align="right"><asp:Label id="lblDebtorItem" runat="server">借方科目：</asp:Label></td><td><asp:TextBox id="showDebtorC" runat="server" Columns="30" ReadOnly="True"></asp:TextBox>
		<input id="txtDebtorC" type="hidden" runat="server"><input id="btnRef1" type="button" value="参照" runat="server" onclick="HbbbItemRef('EliminationRelateModule_showDebtorC','EliminationRelateModule_txtDebtorC')">
		<asp:RequiredFieldValidator id="reqDebtorC" runat="server" ControlToValidate="showDebtorC" Display="Dynamic" ErrorMessage="请选择借方科目。">*</asp:RequiredFieldValidator></td></tr>
	<tr><td align="right"><asp:Label id="lblLenderItem" runat="server">贷方科目：</asp:Label></td><td><asp:TextBox id="showLenderC" runat="server" Columns="30" ReadOnly="True"></asp:TextBox>
		<input id="txtLenderC" type="hidden" runat="server"><input id="btnRef2" type="button" value="参照" runat="server" onclick="HbbbItemRef('EliminationRelateModule_showLenderC','EliminationRelateModule_txtLenderC')">
		<asp:RequiredFieldValidator id="reqLenderC" runat="server" ControlToValidate="showLenderC" Display="Dynamic" ErrorMessage="请选择贷方科目。">*</asp:RequiredFieldValidator></td></tr>
</table>
<table id="Table2" cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;" runat="server">
	<tr><td align="right"><asp:Label id="lblRateName" runat="server">替代关系名称：</asp:Label></td><td><asp:TextBox id="txtNameR" runat="server" Columns="40" MaxLength="50"></asp:TextBox></td></tr>
	<tr><td align="right"><asp:Label id="lblRateDebtorItem" runat="server">替代借方科目：</asp:Label></td><td><asp:TextBox id="showDebtorR" runat="server" Columns="30" ReadOnly="True"></asp:TextBox>
		<input id="txtDebtorR" type="hidden" runat="server"><input id="btnRef3" type="button" value="参照" runat="server" onclick="HbbbItemRef('EliminationRelateModule_showDebtorR','EliminationRelateModule_txtDebtorR')"></td></tr>
	<tr><td align="right"><asp:Label id="lblRateLenderItem" runat="server">替代贷方科目：</asp:Label></td><td><asp:TextBox id="showLenderR" runat="server" Columns="30" ReadOnly="True"></asp:TextBox>
		<input id="txtLenderR" type="hidden" runat="server"><input id="btnRef4" type="button" value="参照" runat="server" onclick="HbbbItemRef('EliminationRelateModule_showLenderR','EliminationRelateModule_txtLenderR')"></td></tr>
</table>
