<%@ Page language="c#" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>取数公式定义</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<!-- The fetch-formula window: SampleFetchFormulaForm.aspx in a frame, with this page's query string. -->
<frameset rows="*" border="0">
<frame name="CellForm" src="SampleFetchFormulaForm.aspx<%= Server.HtmlEncode(Request.Url.Query) %>">
</frameset>
</html>
