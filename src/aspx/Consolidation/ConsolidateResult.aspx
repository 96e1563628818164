<%@ Page language="c#" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并报表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<!-- The consolidated report window: CellForm.aspx in a frame, with this page's query string. -->
<frameset rows="*" border="0">
<frame name="CellForm" id="CellForm" src="CellForm.aspx?<%= Server.HtmlEncode(Request.QueryString.ToString()) %>">
</frameset>
</html>
