<%@ WebService Language="C#" Class="WorkflowService.PELDAREN_V2, WorkflowService" %>
