<%@ Control language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.ConsolidateParas" %>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="lblCategory" runat="server">合并分类：</asp:Label></td><td><asp:TextBox id="txtCategory" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblFisPeriod" runat="server">会计期间：</asp:Label></td><td><asp:TextBox id="txtFisPeriod" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="lblParentFirm" runat="server">母公司：</asp:Label></td><td><asp:TextBox id="txtParentFirm" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblFirms" runat="server">合并范围：</asp:Label></td><td colspan="3"><asp:DropDownList id="drpFirms" runat="server"></asp:DropDownList></td></tr>
</table>
