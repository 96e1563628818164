<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.NavBar" %>
<table cellspacing="0" cellpadding="2" border="0" style="font-size:9pt; margin:2px 0;">
	<tr>
		<td nowrap="nowrap"><asp:Image id="Image1" runat="server" ImageUrl="../../../Image/hbbb/Table/navbar.gif" ImageAlign="AbsMiddle"></asp:Image></td>
		<td nowrap="nowrap">第 <asp:Label id="Label2" runat="server">0</asp:Label> 页 / 共 <asp:Label id="Label4" runat="server">0</asp:Label> 页</td>
		<td nowrap="nowrap"><asp:Image id="Image2" runat="server" ImageUrl="../../../Image/hbbb/Table/separator.gif" ImageAlign="AbsMiddle"></asp:Image></td>
		<td nowrap="nowrap">
			<asp:ImageButton id="ImageButton1" runat="server" ImageUrl="../../../Image/hbbb/Table/first.gif" ImageAlign="AbsMiddle" ToolTip="首页" AlternateText="首页" CausesValidation="False"></asp:ImageButton>
			<asp:ImageButton id="ImageButton2" runat="server" ImageUrl="../../../Image/hbbb/Table/front.gif" ImageAlign="AbsMiddle" ToolTip="上一页" AlternateText="上一页" CausesValidation="False"></asp:ImageButton>
			<asp:ImageButton id="ImageButton3" runat="server" ImageUrl="../../../Image/hbbb/Table/next.gif" ImageAlign="AbsMiddle" ToolTip="下一页" AlternateText="下一页" CausesValidation="False"></asp:ImageButton>
			<asp:ImageButton id="ImageButton4" runat="server" ImageUrl="../../../Image/hbbb/Table/last.gif" ImageAlign="AbsMiddle" ToolTip="末页" AlternateText="末页" CausesValidation="False"></asp:ImageButton>
		</td>
		<td nowrap="nowrap"><asp:Image id="Image3" runat="server" ImageUrl="../../../Image/hbbb/Table/separator.gif" ImageAlign="AbsMiddle"></asp:Image></td>
		<td nowrap="nowrap">转到第 <asp:TextBox id="TextBox1" runat="server" Columns="3" MaxLength="6" Font-Size="9pt"></asp:TextBox> 页
			<asp:ImageButton id="ImageButton5" runat="server" ImageUrl="../../../Image/hbbb/Table/goto.gif" ImageAlign="AbsMiddle" ToolTip="转到" AlternateText="转到" CausesValidation="False"></asp:ImageButton>
		</td>
	</tr>
</table>
