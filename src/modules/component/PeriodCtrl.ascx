<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.PeriodCtrl" %>
<span style="white-space:nowrap;">
	<asp:TextBox id="txtYear" runat="server" Columns="4" MaxLength="4"></asp:TextBox><asp:Label id="lblYear" runat="server">年</asp:Label>
	<asp:DropDownList id="drpHalfYear" runat="server">
		<asp:ListItem Value="01">上半年</asp:ListItem>
		<asp:ListItem Value="07">下半年</asp:ListItem>
	</asp:DropDownList>
	<asp:DropDownList id="drpQuarter" runat="server">
		<asp:ListItem Value="01">第一季度</asp:ListItem>
		<asp:ListItem Value="04">第二季度</asp:ListItem>
		<asp:ListItem Value="07">第三季度</asp:ListItem>
		<asp:ListItem Value="10">第四季度</asp:ListItem>
	</asp:DropDownList>
	<asp:DropDownList id="drpMonth" runat="server">
		<asp:ListItem Value="01">1月</asp:ListItem>
		<asp:ListItem Value="02">2月</asp:ListItem>
		<asp:ListItem Value="03">3月</asp:ListItem>
		<asp:ListItem Value="04">4月</asp:ListItem>
		<asp:ListItem Value="05">5月</asp:ListItem>
		<asp:ListItem Value="06">6月</asp:ListItem>
		<asp:ListItem Value="07">7月</asp:ListItem>
		<asp:ListItem Value="08">8月</asp:ListItem>
		<asp:ListItem Value="09">9月</asp:ListItem>
		<asp:ListItem Value="10">10月</asp:ListItem>
		<asp:ListItem Value="11">11月</asp:ListItem>
		<asp:ListItem Value="12">12月</asp:ListItem>
	</asp:DropDownList>
	<%-- Not ReadOnly: a read-only box would not post back the date the calendar puts in it. --%>
	<asp:TextBox id="txtDate" runat="server" Columns="10" MaxLength="10"></asp:TextBox><input type="button" id="btnDateRef" runat="server" value="..." title="选择日期" style="width:24px;">
</span>
