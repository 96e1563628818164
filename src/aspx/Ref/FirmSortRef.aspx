<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Ref.FirmSortRef" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择单位</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} ul[data-hbbb-tree]{overflow:auto;border:1px solid #A0B4CC;padding:4px;margin:4px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
var TreeSize = {};
// The radio buttons show the sort tree or the company list; the hidden one has zero size.
function rad_onclick() {
	var t1 = document.getElementById('TreeView1'), t2 = document.getElementById('TreeView2');
	var showTree = document.getElementById('RadTV').checked;
	t1.style.width = showTree ? '360px' : '0px'; t1.style.height = showTree ? '400px' : '0px';
	t2.style.width = showTree ? '0px' : '360px'; t2.style.height = showTree ? '0px' : '400px';
	t1.style.display = showTree ? '' : 'none'; t2.style.display = showTree ? 'none' : '';
}
window.addEventListener('load', function () {
	var tv = document.getElementById('RadTV');
	if (tv) { rad_onclick(); }
	var trees = [document.getElementById('TreeView1'), document.getElementById('TreeView2')];
	for (var i = 0; i < trees.length; i++) {
		if (trees[i] && trees[i].style.width === '0px') { trees[i].style.display = 'none'; }
	}
});
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><asp:RadioButton id="RadTV" runat="server" GroupName="Show" Text="按分类"></asp:RadioButton>
<asp:RadioButton id="RadLS" runat="server" GroupName="Show" Text="按列表"></asp:RadioButton>
（双击选择）</p>
<iewc:TreeView id="TreeView1" runat="server" Width="360px" Height="400px"></iewc:TreeView>
<iewc:TreeView id="TreeView2" runat="server" Width="360px" Height="400px"></iewc:TreeView>
</form>
</body>
</html>
