<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.VoucherTemplate.BatchSelectVoucherTemplate" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>导入抵销分录模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 勾选的模板号以逗号分隔放在 txtVoucherIDs 中
function CheckBox_Click(clientId, voucherID) {
	var box = document.getElementById('txtVoucherIDs');
	var ids = box.value == '' ? [] : box.value.split(',');
	var i = ids.indexOf(voucherID);
	if (document.getElementById(clientId).checked) { if (i < 0) { ids.push(voucherID); } } else if (i >= 0) { ids.splice(i, 1); }
	box.value = ids.join(',');
	return true;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">选择要作为手工抵销分录导入的模板</asp:Label></h3>
<uc1:TableCtlNoNavi id="VoucherTemplateList" runat="server"></uc1:TableCtlNoNavi>
<input id="txtVoucherIDs" type="hidden" runat="server"><input id="txtVoucherList" type="hidden" runat="server">
<p><asp:Button id="btnImport" runat="server" Text="导入"></asp:Button> <a href="../ConsolidateSort/ConsolidateSortList.aspx">返回</a></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
