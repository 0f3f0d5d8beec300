<%@ WebService Language="C#" Class="de.obtatra.groupchat.GCWebControlService" %>
