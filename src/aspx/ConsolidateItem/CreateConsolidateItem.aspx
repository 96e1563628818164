<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateItem.CreateConsolidateItem" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新增合并科目</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 选择上级科目（非末级的树）：ConsolidateItemRef.aspx 以 window.returnValue 交回“编码&名称&折抵汇总表名”，编码作为新科目编码的开头
function SelectFather() {
	var popup = window.open('../Ref/ConsolidateItemRef.aspx?Status=A&SelectType=RefTree', 'ConsolidateItemRef', 'width=420,height=480,resizable=yes,scrollbars=yes');
	if (!popup) { return; }
	var timer = setInterval(function () {
		var value;
		try { value = popup.returnValue; } catch (e) { value = undefined; }
		if (typeof value === 'string' && value !== '') {
			clearInterval(timer);
			document.getElementById('itemCode').value = value.split('&')[0];
		} else if (popup.closed) {
			clearInterval(timer);
		}
	}, 10);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">新增合并科目</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblFatherCode" runat="server">科目编码：</asp:Label></td><td><asp:TextBox id="itemCode" runat="server" MaxLength="10"></asp:TextBox>
<input id="BtnSelect" type="button" value="选上级科目" runat="server" onclick="SelectFather()">
<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="itemCode" Display="Dynamic" ErrorMessage="请输入科目编码。">*</asp:RequiredFieldValidator>（4、7 或 10 位字母或数字，前 4、7 位为上级科目的编码）</td></tr>
<tr><td align="right"><asp:Label id="lblItemName" runat="server">科目名称：</asp:Label></td><td><asp:TextBox id="txtItemName" runat="server" MaxLength="50"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblItemType" runat="server">科目类型：</asp:Label></td><td><asp:DropDownList id="drpItemType" runat="server" AutoPostBack="True">
<asp:ListItem Value="C">合并主表项目</asp:ListItem>
<asp:ListItem Value="R">内部往来项目</asp:ListItem>
<asp:ListItem Value="O">其他项目</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td align="right"><asp:Label id="lblIsInclude" runat="server">合并汇总：</asp:Label></td><td><asp:CheckBox id="chkInclude" runat="server" AutoPostBack="True" Text="参与合并汇总"></asp:CheckBox></td></tr>
<tr><td align="right"><asp:Label id="lblRateName" runat="server">折抵汇总表名：</asp:Label></td><td><asp:TextBox id="txtRateName" runat="server" MaxLength="50"></asp:TextBox></td></tr>
</table>
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button> <input type="button" value="返回" onclick="location.href='ConsolidateItemList.aspx'"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
