<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.TableCtl" %>
<%@ Register TagPrefix="uc1" TagName="NavBar" Src="NavBar.ascx" %>
<%-- NavBarTop and NavBarBottom stay direct children of this control: NavBar casts its Parent to TableCtl. --%>
<uc1:NavBar id="NavBarTop" runat="server"></uc1:NavBar>
<asp:Panel id="Panel1" runat="server" Width="100%">
	<asp:DataGrid id="Table" runat="server" AutoGenerateColumns="False" Width="100%" CellPadding="3" CellSpacing="0"
		BorderWidth="1px" BorderColor="#A0B4CC" GridLines="Both" Font-Size="9pt">
		<HeaderStyle BackColor="#D6E2F0" Font-Bold="True" HorizontalAlign="Center" Wrap="False"></HeaderStyle>
		<ItemStyle BackColor="#FFFFFF"></ItemStyle>
		<AlternatingItemStyle BackColor="#F4F7FB"></AlternatingItemStyle>
	</asp:DataGrid>
	<asp:Label id="NoRowWarning" runat="server" ForeColor="#C00000" Font-Size="9pt"></asp:Label>
</asp:Panel>
<uc1:NavBar id="NavBarBottom" runat="server"></uc1:NavBar>
