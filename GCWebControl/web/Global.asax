<%@ Application Inherits="de.obtatra.groupchat.Global" %>
