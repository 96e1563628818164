<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.TreeListSelect" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="Stubs" %>
<table cellspacing="0" cellpadding="3" border="0">
	<tr>
		<td valign="top">
			<div style="width:240px; height:280px; overflow:auto; border:1px solid #A0B4CC; font-size:9pt;">
				<iewc:TreeView id="tv" runat="server"></iewc:TreeView>
			</div>
		</td>
		<td valign="middle" align="center">
			<input type="button" id="AddOne" runat="server" value=" &gt; " title="选入所选节点" style="width:40px;"><br>
			<input type="button" id="AddAll" runat="server" value="&gt;&gt;" title="全部选入" style="width:40px;"><br>
			<input type="button" id="DelSelected" runat="server" value=" &lt; " title="移出所选项" style="width:40px;"><br>
			<input type="button" id="DelAll" runat="server" value="&lt;&lt;" title="全部移出" style="width:40px;">
		</td>
		<td valign="top"><asp:ListBox id="ls" runat="server" SelectionMode="Multiple" Rows="18" Width="200px" EnableViewState="False"></asp:ListBox></td>
	</tr>
</table>
<input type="hidden" id="txt" runat="server">
