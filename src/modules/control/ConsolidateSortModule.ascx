<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.control.ConsolidateSortModule" %>
<table cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;">
	<tr><td align="right">样表：</td><td><asp:TextBox id="txtSampleName" runat="server" Columns="40"></asp:TextBox></td></tr>
	<tr><td align="right">合并分类名称：</td><td><asp:TextBox id="txtSortName" runat="server" Columns="40" MaxLength="50"></asp:TextBox>
		<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtSortName" Display="Dynamic" ErrorMessage="请输入合并分类名称。">*</asp:RequiredFieldValidator></td></tr>
	<tr><td align="right">创建人：</td><td><asp:TextBox id="txtCreater" runat="server" Columns="20"></asp:TextBox></td></tr>
	<tr><td align="right">创建日期：</td><td><asp:TextBox id="txtCreateTime" runat="server" Columns="20"></asp:TextBox></td></tr>
	<tr><td align="right" valign="top">说明：</td><td><asp:TextBox id="txtMemo" runat="server" TextMode="MultiLine" Rows="4" Columns="40"></asp:TextBox></td></tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
