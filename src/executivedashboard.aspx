<%@ Page Language="C#" MasterPageFile="~/Executive.master" Inherits="ExecutiveDashboard" %>
