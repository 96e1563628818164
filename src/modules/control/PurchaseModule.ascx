<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.control.PurchaseModule" %>
<table id="Table1" runat="server" cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;">
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="lblPurchaseDay" runat="server">采购日期</asp:Label>：</td>
		<td nowrap="nowrap">
			<%-- Not ReadOnly here: a read-only box would not post back the date the calendar puts in it. --%>
			<asp:TextBox id="txtDate" runat="server" Columns="12" MaxLength="10"></asp:TextBox><input type="button" id="btnRef" runat="server" value="..." title="选择日期" style="width:24px;" onclick="TimeRefClick(this.id.replace(/btnRef$/, 'txtDate'))">
			<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtDate" Display="Dynamic" ErrorMessage="请输入采购日期。">*</asp:RequiredFieldValidator>
			<asp:CompareValidator id="CompareValidator1" runat="server" ControlToValidate="txtDate" Display="Dynamic" Operator="DataTypeCheck" Type="Date" ErrorMessage="采购日期格式不正确，应为 yyyy-MM-dd。">*</asp:CompareValidator>
		</td>
		<td align="right" nowrap="nowrap"><asp:Label id="lblRate" runat="server">单位：元</asp:Label></td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="lblGB" runat="server">注册资本</asp:Label>：</td>
		<td nowrap="nowrap" colspan="2">
			<asp:TextBox id="txt1" runat="server" Columns="20" MaxLength="24" style="text-align:right;">0</asp:TextBox>
			<asp:CompareValidator id="CompareValidator2" runat="server" ControlToValidate="txt1" Display="Dynamic" Operator="DataTypeCheck" Type="Double" ErrorMessage="注册资本必须是数字。">*</asp:CompareValidator>
		</td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="lblZBGJ" runat="server">实收资本</asp:Label>：</td>
		<td nowrap="nowrap" colspan="2">
			<asp:TextBox id="txt2" runat="server" Columns="20" MaxLength="24" style="text-align:right;">0</asp:TextBox>
			<asp:CompareValidator id="CompareValidator3" runat="server" ControlToValidate="txt2" Display="Dynamic" Operator="DataTypeCheck" Type="Double" ErrorMessage="实收资本必须是数字。">*</asp:CompareValidator>
		</td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="lblYYGJ" runat="server">盈余公积</asp:Label>：</td>
		<td nowrap="nowrap" colspan="2">
			<asp:TextBox id="txt3" runat="server" Columns="20" MaxLength="24" style="text-align:right;">0</asp:TextBox>
			<asp:CompareValidator id="CompareValidator4" runat="server" ControlToValidate="txt3" Display="Dynamic" Operator="DataTypeCheck" Type="Double" ErrorMessage="盈余公积必须是数字。">*</asp:CompareValidator>
		</td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="lblWFPLR" runat="server">利润分配</asp:Label>：</td>
		<td nowrap="nowrap" colspan="2">
			<asp:TextBox id="txt4" runat="server" Columns="20" MaxLength="24" style="text-align:right;">0</asp:TextBox>
			<asp:CompareValidator id="CompareValidator5" runat="server" ControlToValidate="txt4" Display="Dynamic" Operator="DataTypeCheck" Type="Double" ErrorMessage="利润分配必须是数字。">*</asp:CompareValidator>
		</td>
	</tr>
	<tr>
		<td colspan="3"><asp:ValidationSummary id="ValidationSummary1" runat="server" ForeColor="#C00000" DisplayMode="List"></asp:ValidationSummary></td>
	</tr>
</table>
