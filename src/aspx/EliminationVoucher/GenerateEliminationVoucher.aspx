<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.GenerateEliminationVoucher" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>生成抵销分录</title>
<script>
// 勾选权益时才能选方式，勾选内部往来时才能选抵销关系
function qycheck(box) { document.getElementById('DDLQy').disabled = !box.checked; return true; }
function nbcheck(box) { document.getElementById('BtnSel').disabled = !box.checked; return true; }
// 选择抵销关系和差额处理规则：SelectEliminationRelation.aspx 以 window.returnValue 交回“号,优先单位,规则,包含本级;...”
function btnselect() {
	var popup = window.open('SelectEliminationRelation.aspx', 'SelectEliminationRelation', 'width=700,height=480,resizable=yes,scrollbars=yes');
	if (popup) {
		var timer = setInterval(function () {
			var value;
			try { value = popup.returnValue; } catch (e) { value = undefined; }
			if (typeof value === 'string') {
				clearInterval(timer);
				document.getElementById('ReturnValue').value = value;
				document.getElementById('SelectedCount').innerHTML = value == '' ? '' : '已选 ' + value.split(';').length + ' 个抵销关系';
			} else if (popup.closed) {
				clearInterval(timer);
			}
		}, 10);
	}
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">生成抵销分录</asp:Label></h3>
<p><asp:CheckBox id="CBqy" runat="server" Text="权益抵销"></asp:CheckBox> <asp:DropDownList id="DDLQy" runat="server" Enabled="False"><asp:ListItem Value="D">母子公司间直接投资</asp:ListItem></asp:DropDownList></p>
<p><asp:CheckBox id="CBNbxs" runat="server" Text="内部销售抵销"></asp:CheckBox></p>
<p><asp:CheckBox id="CBNbwl" runat="server" Text="内部往来抵销"></asp:CheckBox> <asp:Button id="BtnSel" runat="server" Text="选择抵销关系" Enabled="False"></asp:Button> <span id="SelectedCount"></span>
<input id="ReturnValue" type="hidden" runat="server"></p>
<p><asp:Label id="Label2" runat="server">排队执行完成后通知：</asp:Label><br>
<asp:Label id="lblMobil" runat="server">手机：</asp:Label><asp:TextBox id="TBMobil" runat="server"></asp:TextBox>
<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="TBMobil" ValidationExpression="\d{11}" ErrorMessage="手机号码不正确。">*</asp:RegularExpressionValidator>
<asp:Label id="lblMail" runat="server">电子邮件：</asp:Label><asp:TextBox id="TBMail" runat="server"></asp:TextBox>
<asp:RegularExpressionValidator id="RegularExpressionValidator2" runat="server" ControlToValidate="TBMail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="电子邮件地址不正确。">*</asp:RegularExpressionValidator></p>
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
<p><asp:Button id="BtnExcute" runat="server" Text="立即生成"></asp:Button> <asp:Button id="btnAddToQueue" runat="server" Text="提交到队列"></asp:Button></p>
<p><asp:Label id="Label3" runat="server"></asp:Label><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
