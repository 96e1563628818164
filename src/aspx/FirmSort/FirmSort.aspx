<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.FirmSort.FirmSort" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Stubs" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>单位分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} td{font-size:9pt;vertical-align:top} #TreeViewFirmSort{width:300px;height:420px;overflow:auto;border:1px solid #A0B4CC;margin:4px 0;padding:4px}</style>
<script src="../../js/hbbb.js"></script>
<script>
var PropertyNames = { R: '根节点', S: '分类', E: '单位' };
function el(id) { return document.getElementById(id); }
// NodeData is "code&name&property&stamp"; a '&' inside a name stays in the name.
function nodeParts(li) { var d = (li && li.getAttribute('data-nodedata') || '&&&').split('&'); return [d[0], d.slice(1, -2).join('&'), d[d.length - 2]]; }
function parentNode(li) { var p = li.parentNode ? li.parentNode.closest('li') : null; return p; }
// The add area follows the chosen property: a company comes from the list, a root has no code.
function rad_onclick() {
	var checked = document.querySelector('input[name=RadioProperty]:checked');
	var p = checked ? checked.value : 'R';
	el('DropDownFirmListAdd').style.width = p === 'E' ? '140px' : '0px';
	el('TxtAddName').style.width = p === 'E' ? '0px' : '140px';
	el('TxtAddCode').readOnly = p !== 'S';
	el('TxtAddCode').value = p === 'E' ? el('DropDownFirmListAdd').value : (p === 'R' ? '' : el('TxtAddCode').value);
}
function dropdownadd_onclick() { el('TxtAddCode').value = el('DropDownFirmListAdd').value; }
function dropdownedit_onclick() { el('TxtCurrentCode').value = el('DropDownFirmListEdit').value; }
// A click on a node shows it in the edit area; in "choose father" mode it picks the new father.
function tv_onclick() {
	var tree = el('TreeViewFirmSort');
	var li = HbbbTreeSelected(tree);
	if (tree.getAttribute('data-hbbb-pick') === '1') {
		tree.removeAttribute('data-hbbb-pick');
		el('BtnFather').value = '选择上级';
		var f = HbbbTreePicked;
		if (!f || !li) { return; }
		var si = li.getAttribute('data-index'), fi = f.getAttribute('data-index');
		if (si.split('.')[0] !== fi.split('.')[0] || fi === si || fi.indexOf(si + '.') === 0 || nodeParts(f)[2] === 'E') {
			alert('请选择同一棵树中的根节点或分类（不能是节点自身或它的下级）。');
			return;
		}
		el('TxtCurrentFatherID').value = f.getAttribute('data-id');
		el('TxtCurrentFatherName').value = nodeParts(f)[1];
		return;
	}
	if (!li) { return; }
	var d = nodeParts(li), p = parentNode(li);
	el('TxtCurrentCode').value = d[0];
	el('TxtCurrentName').value = d[1];
	el('TxtlCurrentProperty').value = PropertyNames[d[2]] || '';
	el('TxtCurrentFatherName').value = p ? nodeParts(p)[1] : '';
	el('TxtCurrentFatherID').value = '';
	el('DropDownFirmListEdit').style.width = d[2] === 'E' ? '140px' : '0px';
	el('TxtCurrentName').style.width = d[2] === 'E' ? '0px' : '140px';
	el('TxtCurrentCode').readOnly = d[2] !== 'S';
	if (d[2] === 'E') { el('DropDownFirmListEdit').value = d[0]; }
}
function tv_onkeydown() { }
window.addEventListener('load', function () { rad_onclick(); tv_onclick(); });
function chooseFather() {
	var tree = el('TreeViewFirmSort'), li = HbbbTreeSelected(tree);
	if (!li || nodeParts(li)[2] === 'R') { alert('根节点没有上级。'); return; }
	tree.setAttribute('data-hbbb-pick', '1');
	el('BtnFather').value = '请点击新的上级…';
}
function fireEvent(name) {
	if (name === 'Del' && !confirm('删除节点将同时删除它的全部下级节点，确定删除吗？')) { return; }
	el('EventArgs').value = name;
	el('BtnEvent').click();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label0" runat="server">单位分类</asp:Label></h3>
<table cellspacing="0" cellpadding="4" border="0">
<tr>
<td>
	<asp:Label id="Label1" runat="server">分类树：</asp:Label>
	<asp:DropDownList id="LstRoot" runat="server" AutoPostBack="True"></asp:DropDownList>
	<iewc:TreeView id="TreeViewFirmSort" runat="server"></iewc:TreeView>
</td>
<td>
	<fieldset><legend><asp:Label id="Label2" runat="server">增加节点（加在所选节点下）</asp:Label></legend>
	<asp:RadioButtonList id="RadioProperty" runat="server" RepeatDirection="Horizontal">
		<asp:ListItem Value="R" Selected="True">根节点</asp:ListItem>
		<asp:ListItem Value="S">分类</asp:ListItem>
		<asp:ListItem Value="E">单位</asp:ListItem>
	</asp:RadioButtonList>
	<p><asp:Label id="Label3" runat="server">编码：</asp:Label><asp:TextBox id="TxtAddCode" runat="server" Width="140px"></asp:TextBox></p>
	<p><asp:Label id="Label4" runat="server">名称：</asp:Label><asp:TextBox id="TxtAddName" runat="server" Width="140px"></asp:TextBox><asp:DropDownList id="DropDownFirmListAdd" runat="server" Width="0px"></asp:DropDownList></p>
	<p><input type="button" value="增加" onclick="fireEvent('Add')"></p>
	</fieldset>
	<fieldset><legend><asp:Label id="Label5" runat="server">所选节点</asp:Label></legend>
	<p><asp:Label id="Label6" runat="server">编码：</asp:Label><asp:TextBox id="TxtCurrentCode" runat="server" Width="140px"></asp:TextBox></p>
	<p><asp:Label id="Label7" runat="server">名称：</asp:Label><asp:TextBox id="TxtCurrentName" runat="server" Width="140px"></asp:TextBox><asp:DropDownList id="DropDownFirmListEdit" runat="server" Width="0px"></asp:DropDownList></p>
	<p><asp:Label id="Label8" runat="server">性质：</asp:Label><asp:TextBox id="TxtlCurrentProperty" runat="server" Width="140px" ReadOnly="True"></asp:TextBox></p>
	<p><asp:Label id="Label9" runat="server">上级：</asp:Label><asp:TextBox id="TxtCurrentFatherName" runat="server" Width="140px" ReadOnly="True"></asp:TextBox>
		<input type="button" id="BtnFather" value="选择上级" onclick="chooseFather()"><input type="hidden" id="TxtCurrentFatherID" runat="server"></p>
	<p><input type="button" value="保存" onclick="fireEvent('Save')"> <input type="button" value="删除" onclick="fireEvent('Del')"></p>
	</fieldset>
	<p><asp:Label id="Label10" runat="server">说明：</asp:Label><asp:Label id="Label11" runat="server">点击树中的节点选择它；“选择上级”后再点击同一棵树中的根节点或分类，保存后节点移到它下面。</asp:Label></p>
	<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
	<input type="hidden" id="EventArgs" runat="server">
	<asp:Button id="BtnEvent" runat="server" Text="执行" style="display:none"></asp:Button>
</td>
</tr>
</table>
</form>
</body>
</html>
