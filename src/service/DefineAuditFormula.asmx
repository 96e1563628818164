<%@ WebService Language="c#" Class="U8HBBB_860.HBBB.service.DefineAuditFormula" %>
