<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.control.SampleAttribEditModule" %>
<%@ Register TagPrefix="ultra" Namespace="Ultra.Toolkit.Validation" Assembly="Stubs" %>
<table id="Table1" cellspacing="0" cellpadding="4" border="0" style="font-size:9pt;">
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="labSampleName" runat="server">样表名称</asp:Label>：</td>
		<td nowrap="nowrap">
			<asp:TextBox id="txtSampleName" runat="server" Columns="40" MaxLength="50"></asp:TextBox>
			<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" ErrorMessage="请输入样表名称。">*</asp:RequiredFieldValidator>
			<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" ValidationExpression="[^\x27\x22\x3C\x3E\x26%]*" ErrorMessage="样表名称不能含有引号、尖括号、和号或百分号。">*</asp:RegularExpressionValidator>
			<ultra:ValidatorControl id="ValidatorControl1" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" MaxByteLength="100" ErrorMessage="样表名称太长（最多 50 个汉字）。">*</ultra:ValidatorControl>
		</td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="labType" runat="server">样表类型</asp:Label>：</td>
		<td nowrap="nowrap">
			<asp:DropDownList id="lstType" runat="server"></asp:DropDownList>
			<asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="lstType" Display="Dynamic" ErrorMessage="请选择样表类型。">*</asp:RequiredFieldValidator>
		</td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="labCreateFirm" runat="server">创建单位</asp:Label>：</td>
		<td><asp:TextBox id="txtCreateFirmName" runat="server" Columns="40" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="labCreateTime" runat="server">创建时间</asp:Label>：</td>
		<td><asp:TextBox id="txtCreateTime" runat="server" Columns="40" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td>
	</tr>
	<tr>
		<td align="right" nowrap="nowrap"><asp:Label id="labIsApplyTitle" runat="server">应用状态</asp:Label>：</td>
		<td><asp:TextBox id="txtIsApply" runat="server" Columns="40" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td>
	</tr>
	<tr>
		<td align="right" valign="top" nowrap="nowrap"><asp:Label id="labDescribe" runat="server">说明</asp:Label>：</td>
		<td>
			<asp:TextBox id="txtDescribe" runat="server" Columns="50" Rows="4" TextMode="MultiLine"></asp:TextBox>
			<asp:RegularExpressionValidator id="RegularExpressionValidator2" runat="server" ControlToValidate="txtDescribe" Display="Dynamic" ValidationExpression="[^\x3C\x3E]*" ErrorMessage="说明不能含有尖括号。">*</asp:RegularExpressionValidator>
			<ultra:ValidatorControl id="ValidatorControl2" runat="server" ControlToValidate="txtDescribe" Display="Dynamic" MaxByteLength="500" ErrorMessage="说明太长（最多 250 个汉字）。">*</ultra:ValidatorControl>
			<ultra:ValidatorControl id="ValidatorControl3" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" InvalidChars="\/" ErrorMessage="样表名称不能含有 \ /。">*</ultra:ValidatorControl>
		</td>
	</tr>
	<tr>
		<td colspan="2"><asp:ValidationSummary id="ValidationSummary1" runat="server" ForeColor="#C00000" DisplayMode="List"></asp:ValidationSummary>
		<input type="hidden" id="TimeStamp" runat="server"></td>
	</tr>
</table>
