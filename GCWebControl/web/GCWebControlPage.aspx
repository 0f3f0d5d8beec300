<%@ Page language="c#" Inherits="de.obtatra.groupchat.GCWebControlPage.GCWebControlPage" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8"><title>GroupChat WebControl</title></head>
<body>
<form id="Form1" method="post" runat="server">
<div id="Div1" runat="server">
<asp:ValidationSummary id="Validationsummary1" runat="server" />
<asp:Label id="lblErrorLabel" runat="server" ForeColor="Red" EnableViewState="false" />
<asp:LinkButton id="lbtBackToPage" runat="server" CausesValidation="false">&lt;&lt;</asp:LinkButton>

<h2><asp:ImageButton id="ImageButtonRoomList" runat="server" ImageUrl="img/plus2.gif" CausesValidation="false" />
<asp:Label id="lblSectionRooms" runat="server" /></h2>
<div id="DivDBGrid" runat="server">
<asp:DataGrid id="dgRooms" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20">
<Columns>
<asp:BoundColumn DataField="RoomName" />
<asp:BoundColumn DataField="RoomDescription" />
<asp:BoundColumn DataField="RoomEnabled" />
<asp:BoundColumn DataField="RoomMaxUser" />
<asp:ButtonColumn CommandName="Select" />
<asp:ButtonColumn CommandName="Delete" />
</Columns>
</asp:DataGrid>
<asp:LinkButton id="lbCreateRoom" runat="server" CausesValidation="false" OnClick="lbCreateRoom_Click">+</asp:LinkButton>
</div>

<h2><asp:ImageButton id="ImageButtonRoomDetails" runat="server" ImageUrl="img/plus2.gif" CausesValidation="false" />
<asp:Label id="lblRoomDetails" runat="server" /></h2>
<div id="DivRoomDetails" runat="server">
<div id="DivRoomDetailsGeneral" runat="server">
<asp:ValidationSummary id="vsSummaryRoom" runat="server" />
<table>
<tr><td><asp:Label id="lblRoomName" runat="server" /></td><td><asp:TextBox id="txbRoomName" runat="server" />
<asp:CustomValidator id="cvRoomName" runat="server" ControlToValidate="txbRoomName" OnServerValidate="validateRoomName" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfRoomName" runat="server" ControlToValidate="txbRoomName" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblRoomDesc" runat="server" /></td><td><asp:TextBox id="txbRoomDesc" runat="server" />
<asp:CustomValidator id="cvRoomDesc" runat="server" ControlToValidate="txbRoomDesc" OnServerValidate="validateRoomDesc" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfRoomDesc" runat="server" ControlToValidate="txbRoomDesc" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblRoomFrom" runat="server" /></td><td><asp:TextBox id="txbValidFrom" runat="server" />
<asp:CustomValidator id="cvValidFrom" runat="server" ControlToValidate="txbValidFrom" OnServerValidate="validateValidFrom" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblRoomTo" runat="server" /></td><td><asp:TextBox id="txbValidTo" runat="server" />
<asp:CustomValidator id="cvValidTo" runat="server" ControlToValidate="txbValidTo" OnServerValidate="validateValidTo" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblRoomFromTime" runat="server" /></td><td><asp:TextBox id="txbValidFromTime" runat="server" />
<asp:CustomValidator id="cvValidFromTime" runat="server" ControlToValidate="txbValidFromTime" OnServerValidate="validateValidFromTime" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblRoomToTime" runat="server" /></td><td><asp:TextBox id="txbValidToTime" runat="server" />
<asp:CustomValidator id="cvValidToTime" runat="server" ControlToValidate="txbValidToTime" OnServerValidate="validateValidToTime" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblRoomMaxuser" runat="server" /></td><td><asp:TextBox id="txbMaxUser" runat="server" />
<asp:CustomValidator id="cvMaxUser" runat="server" ControlToValidate="txbMaxUser" OnServerValidate="validateMaxUser" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfMaxUser" runat="server" ControlToValidate="txbMaxUser" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblRoomSalutation" runat="server" /></td><td><asp:TextBox id="txbRoomSal" runat="server" />
<asp:CustomValidator id="cvRoomSal" runat="server" ControlToValidate="txbRoomSal" OnServerValidate="validateRoomSal" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td><asp:Label id="lblRoomType" runat="server" /></td><td><asp:DropDownList id="ddlRoomType" runat="server">
<asp:ListItem Value="0">Moderated</asp:ListItem><asp:ListItem Value="1">MembersOnly</asp:ListItem><asp:ListItem Value="2">Open</asp:ListItem>
<asp:ListItem Value="3">Disabled</asp:ListItem><asp:ListItem Value="4">Censored</asp:ListItem></asp:DropDownList>
<asp:RequiredFieldValidator id="rfRoomType" runat="server" ControlToValidate="ddlRoomType" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblRoomStatus" runat="server" /></td><td><asp:RadioButtonList id="radRoomEnabled" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="true" Selected="True" /><asp:ListItem Value="false" /></asp:RadioButtonList></td></tr>
</table>
<asp:LinkButton id="lbRoomChange" runat="server" CausesValidation="false" OnClick="lbRoomChange_Click" />
</div>
</div>

<h2><asp:ImageButton id="ImageButtonUserDetails" runat="server" ImageUrl="img/plus2.gif" CausesValidation="false" />
<asp:Label id="lblRoomUsers" runat="server" /></h2>
<div id="DivUserList" runat="server">
<asp:ValidationSummary id="vsRoomAffiliatoin" runat="server" />
<table><tr>
<td><asp:Label id="lblCaptionUser" runat="server" /><asp:Label id="lblChatUserLabel" runat="server" />
<asp:Label id="lblMakeModLabel" runat="server" /><asp:Label id="lblMakeOutcastLabel" runat="server" />
<asp:DataGrid id="dgUsers" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20">
<Columns><asp:BoundColumn DataField="JID" /><asp:ButtonColumn CommandName="SetModerator" /><asp:ButtonColumn CommandName="SetOutcast" /></Columns>
</asp:DataGrid></td>
<td><asp:Label id="lblCaptionModerator" runat="server" /><asp:Label id="lblModeratorLabel" runat="server" /><asp:Label id="lblModeratorDeleteLabel" runat="server" />
<asp:DataGrid id="dgModerator" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20">
<Columns><asp:BoundColumn DataField="JID" /><asp:ButtonColumn CommandName="Delete" /></Columns>
</asp:DataGrid></td>
<td><asp:Label id="lblcaptionOutcast" runat="server" /><asp:Label id="lblOutCastLabel" runat="server" /><asp:Label id="lblOutcastDeleteLabel" runat="server" />
<asp:DataGrid id="dgOutcast" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20">
<Columns><asp:BoundColumn DataField="JID" /><asp:ButtonColumn CommandName="Delete" /></Columns>
</asp:DataGrid></td>
</tr></table>
</div>

<h2><asp:ImageButton id="ImageButtonServerConfig2" runat="server" ImageUrl="img/plus2.gif" CausesValidation="false" />
<asp:Label id="Label1" runat="server" /></h2>
<div id="ServerConfig2" runat="server">
<asp:ValidationSummary id="vsSummaryConfig2" runat="server" />
<table id="tblServerConfig2" runat="server">
<tr><td><asp:Label id="lblConfigServerName" runat="server" /></td><td><asp:TextBox id="txbJidDomain" runat="server" />
<asp:CustomValidator id="cvJidDomain" runat="server" ControlToValidate="txbJidDomain" OnServerValidate="validateJidDomain" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfJidDomain" runat="server" ControlToValidate="txbJidDomain" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigAuth" runat="server" /></td><td><asp:RadioButtonList id="radAuthType" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="Plain" /><asp:ListItem Value="Digest" /></asp:RadioButtonList>
<asp:CheckBox id="cbxAuthFallback" runat="server" /></td></tr>
<tr><td><asp:Label id="lblConfigTimeOutAuth" runat="server" /></td><td><asp:TextBox id="txbAuthTimeout" runat="server" />
<asp:CustomValidator id="cvAuthTimeout" runat="server" ControlToValidate="txbAuthTimeout" OnServerValidate="validateAuthTimeOut" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfAuthTimeOut" runat="server" ControlToValidate="txbAuthTimeout" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigTimeOutIdel" runat="server" /></td><td><asp:TextBox id="txbIdleTimeout" runat="server" />
<asp:CustomValidator id="cvIdleTimeout" runat="server" ControlToValidate="txbIdleTimeout" OnServerValidate="validateIdleTimeOut" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfIdleTimeOut" runat="server" ControlToValidate="txbIdleTimeout" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigMessageHistory" runat="server" /></td><td><asp:TextBox id="txbMessageHistory" runat="server" />
<asp:CustomValidator id="cvMessageHistory" runat="server" ControlToValidate="txbMessageHistory" OnServerValidate="validateMessageHistory" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfMessageHistory" runat="server" ControlToValidate="txbMessageHistory" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigMessageTimeOut" runat="server" /></td><td><asp:TextBox id="txbMessageTimeOut" runat="server" />
<asp:CustomValidator id="cvMessageTimeOut" runat="server" ControlToValidate="txbMessageTimeOut" OnServerValidate="validateMessageTimeOut" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfMessageTimeOut" runat="server" ControlToValidate="txbMessageTimeOut" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigS2S" runat="server" /></td><td><asp:CheckBox id="cbxS2S" runat="server" AutoPostBack="true" OnCheckedChanged="cbxS2S_CheckedChanged" /></td></tr>
<tr><td><asp:Label id="lblConfigS2SPort" runat="server" /></td><td><asp:TextBox id="txbS2SPort" runat="server" />
<asp:CustomValidator id="cvS2SPort" runat="server" ControlToValidate="txbS2SPort" OnServerValidate="validateS2SPort" EnableClientScript="false" Display="Dynamic">*</asp:CustomValidator>
<asp:RequiredFieldValidator id="rfS2SPort" runat="server" ControlToValidate="txbS2SPort" EnableClientScript="false" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td><asp:Label id="lblConfigForeignClient" runat="server" /></td><td><asp:CheckBox id="cbxForeignClient" runat="server" /></td></tr>
</table>
<asp:LinkButton id="lbtSaveConfig2" runat="server" CausesValidation="false" OnClick="lbtSaveConfig2_Click" />
</div>

<h2><asp:ImageButton id="ImageButtonChatLog" runat="server" ImageUrl="img/plus2.gif" CausesValidation="false" />
<asp:Label id="Label2" runat="server" /></h2>
<div id="divChatLog" runat="server">
<table id="ViewChatLog" runat="server">
<tr><td><asp:Label id="lblLogResultsPerPage" runat="server" /></td><td><asp:TextBox id="txtLogResultsPerPage" runat="server" Text="20" />
<asp:RangeValidator id="RangeValidator1" runat="server" ControlToValidate="txtLogResultsPerPage" Type="Integer" MinimumValue="1" MaximumValue="99" EnableClientScript="false" Display="Dynamic">*</asp:RangeValidator></td></tr>
<tr><td><asp:Label id="lblLogResultsStartingFrom" runat="server" /></td><td><asp:TextBox id="txtLogResultsStartingFrom" runat="server" Text="0" /></td></tr>
<tr><td><asp:Label id="lblLogUserID" runat="server" /></td><td><asp:TextBox id="txtLogUserID" runat="server" /></td></tr>
<tr><td><asp:Label id="lblIsJid" runat="server" /></td><td><asp:RadioButtonList id="radIsJid" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="true" Selected="True" /><asp:ListItem Value="false" /></asp:RadioButtonList></td></tr>
<tr><td><asp:Label id="lblLogRoomID" runat="server" /></td><td><asp:TextBox id="txtLogRoomID" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLogSearchString" runat="server" /></td><td><asp:TextBox id="txtLogSearchString" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLogStartDate" runat="server" /></td><td><asp:TextBox id="txtLogStartDate" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLogEndDate" runat="server" /></td><td><asp:TextBox id="txtLogEndDate" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLogStartTime" runat="server" /></td><td><asp:TextBox id="txtLogStartTime" runat="server" /></td></tr>
<tr><td><asp:Label id="lblLogEndTime" runat="server" /></td><td><asp:TextBox id="txtLogEndTime" runat="server" /></td></tr>
</table>
<asp:LinkButton id="lbtShowLog" runat="server" CausesValidation="false" OnClick="lbtShowLog_Click" />
<asp:LinkButton id="bltExport" runat="server" CausesValidation="false" OnClick="bltExport_Click">Export</asp:LinkButton>
<asp:DataGrid id="dgrLogResultsInfo" runat="server" AutoGenerateColumns="false">
<Columns><asp:BoundColumn DataField="records" /><asp:BoundColumn DataField="pagesize" /><asp:BoundColumn DataField="startposition" /><asp:BoundColumn DataField="pages" /></Columns>
</asp:DataGrid>
<asp:DataGrid id="dgrLogResults" runat="server" AutoGenerateColumns="false">
<Columns><asp:BoundColumn DataField="logdate" /><asp:BoundColumn DataField="logtime" /><asp:BoundColumn DataField="jidfrom" />
<asp:BoundColumn DataField="jidto" /><asp:BoundColumn DataField="message" /><asp:BoundColumn DataField="jid" /></Columns>
</asp:DataGrid>
</div>
</div>
</form>
</body>
</html>
