<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.PrivateDB.DBParas" %>
<%@ Register TagPrefix="ultra" Namespace="Ultra.Toolkit.Validation" Assembly="Stubs" %>
<h3><asp:Label id="lblDBParasOperation" runat="server"></asp:Label></h3>
<table cellpadding="3" border="0">
<tr><td><asp:Label id="lblDbCode" runat="server">注册编码：</asp:Label></td><td><asp:TextBox id="txtDBCode" runat="server" Width="200px"></asp:TextBox>
	<asp:RequiredFieldValidator id="reqDBCode" runat="server" ControlToValidate="txtDBCode" EnableClientScript="False" Display="Dynamic" ErrorMessage="请输入注册编码。">*</asp:RequiredFieldValidator><ultra:ValidatorControl id="valDBCode" runat="server" /></td></tr>
<tr><td><asp:Label id="lblComputer" runat="server">计算机名：</asp:Label></td><td><asp:TextBox id="txtComputer" runat="server" Width="200px"></asp:TextBox>
	<asp:RequiredFieldValidator id="reqComputer" runat="server" ControlToValidate="txtComputer" EnableClientScript="False" Display="Dynamic" ErrorMessage="请输入计算机名。">*</asp:RequiredFieldValidator>
	<asp:CustomValidator id="custValComputer" runat="server" ControlToValidate="txtComputer" EnableClientScript="False" Display="Dynamic" ErrorMessage="计算机名中不能有“,”或“.”。">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblInstance" runat="server">实例名：</asp:Label></td><td><asp:TextBox id="txtInstance" runat="server" Width="200px"></asp:TextBox><ultra:ValidatorControl id="valInstance" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDbName" runat="server">数据库名：</asp:Label></td><td><asp:TextBox id="txtDBName" runat="server" Width="200px"></asp:TextBox>
	<asp:RequiredFieldValidator id="reqDBName" runat="server" ControlToValidate="txtDBName" EnableClientScript="False" Display="Dynamic" ErrorMessage="请输入数据库名。">*</asp:RequiredFieldValidator>
	<asp:CustomValidator id="custValDBName" runat="server" ControlToValidate="txtDBName" EnableClientScript="False" Display="Dynamic" ErrorMessage="数据库名不能超过 40 个字符。">*</asp:CustomValidator><ultra:ValidatorControl id="valDBName" runat="server" /></td></tr>
<tr><td><asp:Label id="lblUserName" runat="server">用户名：</asp:Label></td><td><asp:TextBox id="txtUserID" runat="server" Width="200px"></asp:TextBox>
	<asp:RequiredFieldValidator id="reqUserID" runat="server" ControlToValidate="txtUserID" EnableClientScript="False" Display="Dynamic" ErrorMessage="请输入用户名。">*</asp:RequiredFieldValidator><ultra:ValidatorControl id="valUserID" runat="server" /></td></tr>
<tr><td><asp:Label id="lblPwd" runat="server">口令：</asp:Label></td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" Width="200px"></asp:TextBox><ultra:ValidatorControl id="valPassword" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDescription" runat="server">说明：</asp:Label></td><td><asp:TextBox id="txtDescription" runat="server" Width="300px"></asp:TextBox></td></tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server" EnableClientScript="False" ForeColor="Red"></asp:ValidationSummary>
<ultra:ValidatorControl id="ValidatorControl1" runat="server" />
