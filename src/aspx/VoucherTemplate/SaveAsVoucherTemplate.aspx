<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.VoucherTemplate.SaveAsVoucherTemplate" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>另存为模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
// 交回“编码&名称”给打开它的手工抵销分录页
function SaveAsOk() {
	var code = document.getElementById('txtCode').value.trim(), name = document.getElementById('txtName').value.trim();
	if (code == '' || name == '') { document.getElementById('lblMessage').innerHTML = '请输入模板编码和名称。'; return; }
	window.returnValue = code + '&' + name;
	window.close();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblModiTitle" runat="server">另存为抵销分录模板</asp:Label></h3>
<p><asp:Label id="lblDescription" runat="server">已有的模板：</asp:Label><br><asp:ListBox id="lstAllTemplate" runat="server" Rows="8" Width="300px"></asp:ListBox></p>
<p><asp:Label id="Label14" runat="server">模板编码：</asp:Label><asp:TextBox id="txtCode" runat="server" MaxLength="30"></asp:TextBox>
<asp:Label id="Label13" runat="server">模板名称：</asp:Label><asp:TextBox id="txtName" runat="server" MaxLength="50"></asp:TextBox></p>
<p><input type="button" value="确定" onclick="SaveAsOk()"> <input type="button" value="取消" onclick="window.close()"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>
