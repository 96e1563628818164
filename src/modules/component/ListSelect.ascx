<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.ListSelect" %>
<%-- The buttons' and lists' client script is set by the code: UCSelfName must equal this control's client id. --%>
<table cellspacing="0" cellpadding="3" border="0">
	<tr>
		<td valign="top"><asp:ListBox id="Select1" runat="server" SelectionMode="Multiple" Rows="12" Width="180px"></asp:ListBox></td>
		<td valign="middle" align="center">
			<input type="button" id="Button1" runat="server" value=" &gt; " title="选入所选项" style="width:40px;"><br>
			<input type="button" id="Button2" runat="server" value="&gt;&gt;" title="全部选入" style="width:40px;"><br>
			<input type="button" id="Button3" runat="server" value="&lt;&lt;" title="全部移出" style="width:40px;"><br>
			<input type="button" id="Button4" runat="server" value=" &lt; " title="移出所选项" style="width:40px;">
		</td>
		<td valign="top"><select id="Select2" runat="server" Multiple="true" Size="12" style="width:180px;"></select></td>
	</tr>
</table>
<input type="text" id="TT1" runat="server" style="display:none;">
