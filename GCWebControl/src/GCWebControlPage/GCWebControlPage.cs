/*
 * Serves an admin form for a group-chat server, talking to the server's admin port on the local
 * host through GroupChatClient with the XML protocol. Page_Load runs on each request: it reads
 * ports and a language key from the machine registry, localizes captions in GetResources, and then
 * calls LoadSettings. LoadSettings fills the server settings once and rebinds the room grid every
 * time. Click handlers then validate one group of fields, call the client to change settings,
 * rooms or affiliations or to query chat logs, and rebind grids. ViewState holds the selected
 * room; Session holds the last known JID domain and a JID-validation flag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Microsoft.Win32;

using de.obtatra.groupchat.client;
using de.obtatra.groupchat.gcconfig;

namespace de.obtatra.groupchat.GCWebControlPage
{
	/// <summary>
	/// The protected control fields are filled by ASP.NET from the page's server controls with the
	/// same IDs. The private fields below hold per-request connection data and start empty on every
	/// request, since a new page instance serves each request.
	/// </summary>
	public class GCWebControlPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton lbtBackToPage;
		protected System.Web.UI.WebControls.Label lblCaptionUser;
		protected System.Web.UI.WebControls.Label lblCaptionModerator;
		protected System.Web.UI.WebControls.Label lblcaptionOutcast;

		/// <summary>
		/// Set to the local host name in Page_Load; it stays null only if the first registry
		/// lookups throw.
		/// </summary>
		private string	strAdminHost;
		/// <summary>
		/// Admin port from the registry value read in Page_Load; every GroupChatClient created in
		/// this class connects to this port.
		/// </summary>
		private int		intAdminPort;
		private int		intChatPort;
		/// <summary>
		/// Last client created in this request. Most methods overwrite it with a fresh connection,
		/// and the chat-log handlers use whichever one getRoomData left during Page_Load.
		/// </summary>
		private GroupChatClient objClient;

		protected System.Web.UI.HtmlControls.HtmlGenericControl DivRoomDetails;
		protected System.Web.UI.WebControls.ValidationSummary Validationsummary1;


		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		/// <summary>
		/// Filled by lbtShowLog_Click or bltExport_Click; like the other fields it is not kept
		/// between requests.
		/// </summary>
		protected System.Data.DataSet dsChatLog;

		// Language
		protected string	strLangKey;
		/// <summary>
		/// Created in GetResources. Validators and slider buttons read messages from it, so it
		/// stays null for the rest of any request in which Page_Load failed before GetResources.
		/// </summary>
		private ResourceManager rm;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.ImageButton ImageButtonRoomList;
		protected System.Web.UI.WebControls.Label lblSectionRooms;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivDBGrid;
		protected System.Web.UI.WebControls.DataGrid dgRooms;
		protected System.Web.UI.WebControls.LinkButton lbCreateRoom;
		protected System.Web.UI.WebControls.ImageButton ImageButtonRoomDetails;
		protected System.Web.UI.WebControls.Label lblRoomDetails;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivRoomDetailsGeneral;
		protected System.Web.UI.WebControls.ValidationSummary vsSummaryRoom;
		protected System.Web.UI.WebControls.Label lblRoomName;
		protected System.Web.UI.WebControls.Label lblRoomDesc;
		protected System.Web.UI.WebControls.Label lblRoomFrom;
		protected System.Web.UI.WebControls.Label lblRoomTo;
		protected System.Web.UI.WebControls.Label lblRoomFromTime;
		protected System.Web.UI.WebControls.Label lblRoomToTime;
		protected System.Web.UI.WebControls.Label lblRoomMaxuser;
		protected System.Web.UI.WebControls.Label lblRoomSalutation;
		protected System.Web.UI.WebControls.Label lblRoomType;
		protected System.Web.UI.WebControls.Label lblRoomStatus;
		protected System.Web.UI.WebControls.LinkButton lbRoomChange;
		protected System.Web.UI.WebControls.TextBox txbRoomName;
		protected System.Web.UI.WebControls.CustomValidator cvRoomName;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfRoomName;
		protected System.Web.UI.WebControls.TextBox txbRoomDesc;
		protected System.Web.UI.WebControls.CustomValidator cvRoomDesc;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfRoomDesc;
		protected System.Web.UI.WebControls.TextBox txbValidFrom;
		protected System.Web.UI.WebControls.CustomValidator cvValidFrom;
		protected System.Web.UI.WebControls.TextBox txbValidTo;
		protected System.Web.UI.WebControls.CustomValidator cvValidTo;
		protected System.Web.UI.WebControls.TextBox txbValidFromTime;
		protected System.Web.UI.WebControls.CustomValidator cvValidFromTime;
		protected System.Web.UI.WebControls.TextBox txbValidToTime;
		protected System.Web.UI.WebControls.CustomValidator cvValidToTime;
		protected System.Web.UI.WebControls.TextBox txbMaxUser;
		protected System.Web.UI.WebControls.CustomValidator cvMaxUser;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfMaxUser;
		protected System.Web.UI.WebControls.TextBox txbRoomSal;
		protected System.Web.UI.WebControls.CustomValidator cvRoomSal;
		protected System.Web.UI.WebControls.DropDownList ddlRoomType;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfRoomType;
		protected System.Web.UI.WebControls.RadioButtonList radRoomEnabled;
		protected System.Web.UI.WebControls.ImageButton ImageButtonUserDetails;
		protected System.Web.UI.WebControls.Label lblRoomUsers;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivUserList;
		protected System.Web.UI.WebControls.ValidationSummary vsRoomAffiliatoin;
		protected System.Web.UI.WebControls.Label lblChatUserLabel;
		protected System.Web.UI.WebControls.Label lblMakeModLabel;
		protected System.Web.UI.WebControls.Label lblMakeOutcastLabel;
		protected System.Web.UI.WebControls.DataGrid dgUsers;
		protected System.Web.UI.WebControls.Label lblModeratorLabel;
		protected System.Web.UI.WebControls.Label lblModeratorDeleteLabel;
		protected System.Web.UI.WebControls.DataGrid dgModerator;
		protected System.Web.UI.WebControls.Label lblOutCastLabel;
		protected System.Web.UI.WebControls.Label lblOutcastDeleteLabel;
		protected System.Web.UI.WebControls.DataGrid dgOutcast;
		protected System.Web.UI.WebControls.ImageButton ImageButtonServerConfig2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl ServerConfig2;
		protected System.Web.UI.HtmlControls.HtmlTable tblServerConfig2;
		protected System.Web.UI.WebControls.ValidationSummary vsSummaryConfig2;
		protected System.Web.UI.WebControls.Label lblConfigServerName;
		protected System.Web.UI.WebControls.TextBox txbJidDomain;
		protected System.Web.UI.WebControls.CustomValidator cvJidDomain;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfJidDomain;
		protected System.Web.UI.WebControls.Label lblConfigAuth;
		protected System.Web.UI.WebControls.RadioButtonList radAuthType;
		protected System.Web.UI.WebControls.CheckBox cbxAuthFallback;
		protected System.Web.UI.WebControls.Label lblConfigTimeOutAuth;
		protected System.Web.UI.WebControls.TextBox txbAuthTimeout;
		protected System.Web.UI.WebControls.CustomValidator cvAuthTimeout;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfAuthTimeOut;
		protected System.Web.UI.WebControls.Label lblConfigTimeOutIdel;
		protected System.Web.UI.WebControls.TextBox txbIdleTimeout;
		protected System.Web.UI.WebControls.CustomValidator cvIdleTimeout;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfIdleTimeOut;
		protected System.Web.UI.WebControls.Label lblConfigMessageHistory;
		protected System.Web.UI.WebControls.TextBox txbMessageHistory;
		protected System.Web.UI.WebControls.CustomValidator cvMessageHistory;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfMessageHistory;
		protected System.Web.UI.WebControls.Label lblConfigMessageTimeOut;
		protected System.Web.UI.WebControls.TextBox txbMessageTimeOut;
		protected System.Web.UI.WebControls.CustomValidator cvMessageTimeOut;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfMessageTimeOut;
		protected System.Web.UI.WebControls.Label lblConfigS2S;
		protected System.Web.UI.WebControls.CheckBox cbxS2S;
		protected System.Web.UI.WebControls.Label lblConfigS2SPort;
		protected System.Web.UI.WebControls.TextBox txbS2SPort;
		protected System.Web.UI.WebControls.CustomValidator cvS2SPort;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfS2SPort;
		protected System.Web.UI.WebControls.Label lblConfigForeignClient;
		protected System.Web.UI.WebControls.CheckBox cbxForeignClient;
		protected System.Web.UI.WebControls.LinkButton lbtSaveConfig2;
		protected System.Web.UI.WebControls.ImageButton ImageButtonChatLog;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divChatLog;
		protected System.Web.UI.HtmlControls.HtmlTable ViewChatLog;
		protected System.Web.UI.WebControls.Label lblLogResultsPerPage;
		protected System.Web.UI.WebControls.TextBox txtLogResultsPerPage;
		protected System.Web.UI.WebControls.Label lblLogResultsStartingFrom;
		protected System.Web.UI.WebControls.TextBox txtLogResultsStartingFrom;
		protected System.Web.UI.WebControls.Label lblLogUserID;
		protected System.Web.UI.WebControls.TextBox txtLogUserID;
		protected System.Web.UI.WebControls.Label lblIsJid;
		protected System.Web.UI.WebControls.RadioButtonList radIsJid;
		protected System.Web.UI.WebControls.Label lblLogRoomID;
		protected System.Web.UI.WebControls.TextBox txtLogRoomID;
		protected System.Web.UI.WebControls.Label lblLogSearchString;
		protected System.Web.UI.WebControls.TextBox txtLogSearchString;
		protected System.Web.UI.WebControls.Label lblLogStartDate;
		protected System.Web.UI.WebControls.TextBox txtLogStartDate;
		protected System.Web.UI.WebControls.Label lblLogEndDate;
		protected System.Web.UI.WebControls.TextBox txtLogEndDate;
		protected System.Web.UI.WebControls.Label lblLogStartTime;
		protected System.Web.UI.WebControls.TextBox txtLogStartTime;
		protected System.Web.UI.WebControls.Label lblLogEndTime;
		protected System.Web.UI.WebControls.TextBox txtLogEndTime;
		protected System.Web.UI.WebControls.LinkButton lbtShowLog;
		protected System.Web.UI.WebControls.LinkButton bltExport;
		protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
		protected System.Web.UI.WebControls.Label lblErrorLabel;
		protected System.Web.UI.WebControls.DataGrid dgrLogResultsInfo;
		protected System.Web.UI.WebControls.DataGrid dgrLogResults;

		/// <summary>
		/// Runs before the click and validation handlers of the request, so the host, ports,
		/// language and rm are ready for them. An exception such as a missing registry subkey or
		/// value ends the try silently and skips both GetResources and LoadSettings for this
		/// request.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				RegistryKey RegKSoftware =Registry.LocalMachine.OpenSubKey("Software"); 
				RegistryKey RegKGroupChat = RegKSoftware.OpenSubKey("GroupChat_Server");

				strAdminHost = "localhost";

				// Registry values are read as objects and converted through their string form, so
				// a value stored as the text 9000 or as the number 9000 both give 9000.
				intChatPort = Convert.ToInt32(RegKGroupChat.GetValue("strjabberport").ToString());
				intAdminPort = Convert.ToInt32(RegKGroupChat.GetValue("strtcpport").ToString());
				
				// Only de and en change the thread culture in GetResources; any other key keeps
				// the current culture but still loads the resources.
				strLangKey = RegKGroupChat.GetValue("LangKey").ToString();
				
				RegKSoftware.Close();
				RegKGroupChat.Close();

				// Runs before LoadSettings so that rm and the thread culture are set before any
				// handler or validator of this request needs them.
				GetResources();

				LoadSettings();
			}
			catch(Exception ex)
			{
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached in InitializeComponent before base.OnInit, so they exist when
		/// postback events are raised after Page_Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ImageButtonRoomList.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButtonRoomList_Click);
			this.dgRooms.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgRooms_EditCommand);
			this.dgRooms.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgRooms_EditCommand);
			this.dgRooms.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgRooms_DeleteCommand);
			this.ImageButtonRoomDetails.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButtonRoomDetails_Click);
			this.ImageButtonUserDetails.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButtonUserDetails_Click);
			this.dgUsers.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_ItemCommand);
			this.dgModerator.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgModerator_DeleteCommand);
			this.dgOutcast.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOutcast_DeleteCommand);
			this.ImageButtonServerConfig2.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButtonServerConfig2_Click);
			this.ImageButtonChatLog.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButtonChatLog_Click);
			this.dgRooms.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.OnRoomsGrid_Change);
			this.dgUsers.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.OnUsersGrid_Change);
			this.dgRooms.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.OnRoomsGrid_Change);
			this.dgModerator.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.OnModeratorGrid_Change);
			this.dgOutcast.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.OnOutcastGrid_Change);
		}
		#endregion

		/// <summary>
		/// On the first request it fills the settings form and collapses every section; on every
		/// request it rebinds the room list. If reading the settings fails, the sections are still
		/// collapsed, but the method returns before the room list is loaded.
		/// </summary>
		public void LoadSettings()
		{
			try
			{
				// Skipping this on postbacks keeps the values the admin just typed. Page_Load runs
				// before the save handler, so re-reading here would overwrite them with the
				// server's current ones.
				if (!Page.IsPostBack) //not postback --> only for first call of adminpage
				{
					getConfigData();

					//Initial State of ShowValidators Slider
					Session.Add("ValServerName", 0);

					ShowPageInitialStatus();
				}
			}
			catch( Exception EvConfigData) 
			{
				// The return skips getRoomData, so the room grid stays empty on a first request
				// that could not read the settings.
				ShowPageInitialStatus();
				return;		
			}

			try
			{
				// The room list is rebound on every request, including postbacks, so that the grid
				// and objClient exist for the handlers that follow.
				getRoomData();
			}
			catch( Exception EvRoomData) 
			{
			}
		}

		/// <summary>
		/// Shows each section header with the plus image and hides every section body; the
		/// alternate texts are left as they are.
		/// </summary>
		private void ShowPageInitialStatus()
		{
			ImageButtonRoomDetails.ImageUrl = "img/plus2.gif";
			ImageButtonRoomList.ImageUrl = "img/plus2.gif";
			ImageButtonChatLog.ImageUrl = "img/plus2.gif";
			ImageButtonServerConfig2.ImageUrl = "img/plus2.gif";
			ImageButtonUserDetails.ImageUrl = "img/plus2.gif";
			ServerConfig2.Visible = false;
			DivUserList.Visible = false;
			DivDBGrid.Visible = false;
			DivRoomDetailsGeneral.Visible = false;
			divChatLog.Visible = false;
		}
			
		/// <summary>
		/// Validates only the server-settings group and then saves it. Config validators are
		/// enabled and room validators disabled first, because Page.Validate checks only enabled
		/// validators. The S2S port is checked only while S2S is on.
		/// </summary>
		public void UpdateSettings2()
		{
				vsSummaryConfig2.Enabled = true;
				rfAuthTimeOut.Enabled = true;
				rfIdleTimeOut.Enabled = true;
				rfJidDomain.Enabled = true;
				rfMessageHistory.Enabled = true;
				rfMessageTimeOut.Enabled = true;
	
				cvAuthTimeout.Enabled = true;
				cvIdleTimeout.Enabled = true;
				cvJidDomain.Enabled = true;
				cvMessageHistory.Enabled = true;
				cvMessageTimeOut.Enabled = true;

				vsRoomAffiliatoin.Enabled = false;
				vsSummaryRoom.Enabled = false;

				rfMaxUser.Enabled = false;
				rfRoomDesc.Enabled = false;
				rfRoomName.Enabled = false;

				cvMaxUser.Enabled = false;
				cvRoomDesc.Enabled = false;
				cvRoomName.Enabled = false;
				cvValidFrom.Enabled = false;
				cvValidTo.Enabled = false;
				cvValidFromTime.Enabled = false;
				cvValidToTime.Enabled = false;
				cvRoomSal.Enabled = false;

				rfRoomType.Enabled = false;

				// With S2S off, the port box is emptied and disabled by cbxS2S_CheckedChanged or
				// getConfigData, so its required and pattern checks would fail; in that case they
				// are turned off.
				if(this.cbxS2S.Checked == true)
				{
					rfS2SPort.Enabled = true;
					cvS2SPort.Enabled = true;
				}
				else
				{
					rfS2SPort.Enabled = false;
					cvS2SPort.Enabled = false;
				}
				
				// This runs while ValServerName still holds the value from the earlier request,
				// which is the value validateJidDomain reads.
				Page.Validate(); //required --> run CustomValidators

			// Trace: the first save with a changed JID domain finds 0, fails with the first
			// message and leaves 1 here. The next save finds 1 and applies the pattern check; if
			// the save then succeeds, the flag returns to 0.
			Session["ValServerName"] = 1;
			if (Page.IsValid)
			{
				try
				{
					// When strAdminHost is null nothing is sent, yet the flag below is still reset
					// to 0.
					if(strAdminHost != null)  
					{	
						updateConfig(strAdminHost, intAdminPort.ToString());
					}
					// Reached only when updateConfig returns. It rethrows on failure, so the empty
					// catch leaves the flag at 1 with the error label already set.
					Session["ValServerName"] = 0;
				}
				catch( Exception EvUpdateConfig) 
				{
				}
			}
		}

		/// <summary>
		/// Reads every server setting from a new client into the form, one call per setting.
		/// Exceptions are not caught here; LoadSettings catches them and collapses the page.
		/// </summary>
		private void getConfigData()
		{
			objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

			txbAuthTimeout.Text = objClient.getAuthTimeout().ToString();
			txbJidDomain.Text = objClient.getJidDomain();
			// Session copy of the domain as displayed; updateConfig and validateJidDomain compare
			// the text box with it to detect a change.
			Session.Add("JidDomain", objClient.getJidDomain());

			// The port box is enabled and filled only when S2S is allowed; otherwise it is
			// emptied.
			cbxS2S.Checked	= objClient.isS2SAllowed();
			if(objClient.isS2SAllowed())
			{
				txbS2SPort.Enabled = true;
				txbS2SPort.Text		= objClient.getS2SPort().ToString();
			}
			else
			{
				txbS2SPort.Enabled = false;
				txbS2SPort.Text		="";
			}
			cbxForeignClient.Checked = objClient.isForeignClientAllowed();
			// Only the exact text Digest selects the second option; any other auth type selects
			// the first.
			if (objClient.getAuthType() == "Digest")
				radAuthType.Items[1].Selected = true;
			else
				radAuthType.Items[0].Selected = true;

			txbIdleTimeout.Text = objClient.getIdleTimeout().ToString();
			txbMessageHistory.Text = objClient.getMessageHistory().ToString();
			txbMessageTimeOut.Text = objClient.getMessageTimeOut().ToString();
			cbxAuthFallback.Checked	= objClient.isAuthFallbackAllowed();
		}

		/// <summary>
		/// Fetches all rooms and binds them to dgRooms as four columns. Any failure is swallowed,
		/// and the grid is then not bound in this request.
		/// </summary>
		private void getRoomData()
		{
			try
			{
				objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

				//create new datatable
				System.Data.DataTable roomTable = new System.Data.DataTable();
				roomTable.Columns.Add("RoomName");
				roomTable.Columns.Add("RoomDescription");
				roomTable.Columns.Add("RoomEnabled");
				roomTable.Columns.Add("RoomMaxUser");

				ArrayList	arrRoomList = objClient.getRoomList();

				//fill datatable with values
				for (int i = 0; i < arrRoomList.Count ; i++)
				{
					GCRoom room = (GCRoom) arrRoomList[i];
					
					object[] objarr = new object[4];
					// Encoding turns a name such as a<b into a&lt;b in the cell, so
					// lbRoomChange_Click, dgRooms_DeleteCommand and dgRooms_EditCommand decode
					// cell 0 back before using it.
					objarr[0] = Server.HtmlEncode(room.strRoomName);
					objarr[1] = Server.HtmlEncode(room.strRoomDesc);
					// The status column carries an img tag instead of text, chosen by the enabled
					// flag; its alt texts are fixed strings, not taken from rm.
					if(room.bolRoomEnabled)
						objarr[2] = "<img src='img/online.gif' border=0 alt='aktiv' />";
					else
						objarr[2] = "<img src='img/onhold.gif' border=0 alt='inaktiv' />";
					objarr[3] = room.intMaxUsers;
					roomTable.Rows.Add(objarr);
				}

				// The grid shows the page given by its CurrentPageIndex, which OnRoomsGrid_Change
				// sets before calling this method.
				dgRooms.DataSource = roomTable;
				dgRooms.DataBind();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Rebuilds the user, moderator and outcast grids for the room stored in
		/// ViewState["selectedRoom"]. dgRooms_EditCommand sets that key. When the key is absent,
		/// the indexer gives null and ToString throws NullReferenceException, which callers with a
		/// catch report and the others pass on.
		/// </summary>
		private void getUserData()
		{
			objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

			DataTable moderatorTable		= new DataTable();
			DataTable outcastTable			= new DataTable();
			DataTable occupantTable			= new DataTable();

			moderatorTable.Columns.Add("JID");
			moderatorTable.Columns.Add("Affiliatoin");

			outcastTable.Columns.Add("JID");
			outcastTable.Columns.Add("Affiliatoin");

			occupantTable.Columns.Add("JID");

			// selected room
			ArrayList roomAffiliations = objClient.getRoomAffiliation(this.ViewState["selectedRoom"].ToString());

			//create online user list
			//get all available users
			ArrayList arrUsers = objClient.getUsers();

			// getUsers takes no room, so this list is the same whichever room is selected; each
			// entry is encoded before display.
			for (int i=0; i < arrUsers.Count; i++)
			{
				object[] newRow = new object[1];
				newRow[0] = Server.HtmlEncode(arrUsers[i].ToString());
				occupantTable.Rows.Add(newRow);
			}

			// fill room affiliations in appropriate table
			for (int i = 0; i < roomAffiliations.Count ; i++)
			{
				GCRoomAffiliation afil = (GCRoomAffiliation) roomAffiliations[i];
				
				object[] newRow = new object[2];
				newRow[0] = Server.HtmlEncode(afil.strJID);
				newRow[1] = Server.HtmlEncode(afil.strRoomAffiliatin);

				// Owner and admin both go into the moderator grid, and outcast into the outcast
				// grid. Any other affiliation string, such as member, appears in neither; the
				// comparison is exact and case-sensitive.
				if ( afil.strRoomAffiliatin == "owner" || afil.strRoomAffiliatin == "admin" )
				{
					moderatorTable.Rows.Add(newRow);
				}

				if ( afil.strRoomAffiliatin == "outcast" )
				{
					outcastTable.Rows.Add(newRow);
				}
			}

			//bind tables
			dgModerator.DataSource = moderatorTable;
			dgOutcast.DataSource = outcastTable;
			dgUsers.DataSource = occupantTable;

			//datagrid 
			dgUsers.DataBind();
			dgModerator.DataBind();
			dgOutcast.DataBind();		
		}

		/// <summary>
		/// Sends each form value to the server through a new client, one call after another.
		/// Because the calls are separate, if one throws, the earlier settings stay applied and the
		/// later ones are not sent. The parameter strAdminHost hides the field of the same name,
		/// and the port arrives as text and is converted back.
		/// </summary>
		private void updateConfig(string strAdminHost, string strAdminPort)
		{

			try
			{
					//get adminserver information
					objClient = new GroupChatClient(strAdminHost, Convert.ToInt32(strAdminPort), ProtocolType.XML);

					//save JID Domain only if changed and there is no Validation Error
					if (Session["JidDomain"].ToString() != txbJidDomain.Text )
					{
						// Sent only when the box differs from the Session copy. The copy is then
						// updated, so the next save compares against the new value.
						objClient.setJidDomain(txbJidDomain.Text);
						Session["JidDomain"] = txbJidDomain.Text;
					}

					//save settings
					objClient.allowAuthFallback(cbxAuthFallback.Checked);
					objClient.allowForeignClient(cbxForeignClient.Checked);
					objClient.allowS2S(cbxS2S.Checked);
					// The port is sent only while S2S is checked, the same case in which
					// UpdateSettings2 enabled its validators.
					if (cbxS2S.Checked)
					{
						objClient.setS2SPort(Convert.ToInt32(txbS2SPort.Text));
					}
					// An empty auth or idle timeout skips its setter and leaves the server value
					// unchanged. Message history and timeout below have no such check and depend
					// on their required validators, since Convert.ToInt32 throws FormatException
					// on an empty string.
					if (txbAuthTimeout.Text != "")
						objClient.setAuthTimeout(Convert.ToInt32(txbAuthTimeout.Text)); 
					
					// SelectedValue is the value of the checked radio item, whether getConfigData
					// preselected it or the admin chose it.
					objClient.setAuthType(radAuthType.SelectedValue);
					if (txbIdleTimeout.Text != "")
						objClient.setIdleTimeout(Convert.ToInt32(txbIdleTimeout.Text));
					
					objClient.setMessageHistory(Convert.ToInt32(txbMessageHistory.Text));
					objClient.setMessageTimeOut(Convert.ToInt32(txbMessageTimeOut.Text));
			}
			catch (Exception ex)
			{
				// shown to the admin; the caller then keeps the save from counting as done
				lblErrorLabel.Text = "updateConfig(): " + ex.Message;
				lblErrorLabel.Visible = true;
				throw;
			}
		}

		private void lbRoomAdd_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Saves the room form. It switches validation to the room group, validates, builds a
		/// GCRoom, then changes or adds the room depending on whether its name is already in the
		/// grid, and finally rebinds rooms and users. Any exception, including a parse error, is
		/// shown in lblErrorLabel.
		/// </summary>
		protected void lbRoomChange_Click(object sender, System.EventArgs e)
		{
			try
			{
				//first update all values in the settings slider
					vsSummaryConfig2.Enabled = false;

					rfAuthTimeOut.Enabled = false;
					rfIdleTimeOut.Enabled = false;
					rfJidDomain.Enabled = false;
					rfMessageTimeOut.Enabled = false;
					rfMessageHistory.Enabled = false;

					cvAuthTimeout.Enabled = false;
					cvIdleTimeout.Enabled = false;
					cvJidDomain.Enabled = false;
					cvMessageHistory.Enabled = false;
					cvMessageTimeOut.Enabled = false;

					rfS2SPort.Enabled = false;
					cvS2SPort.Enabled = false;

					vsRoomAffiliatoin.Enabled = false;

					//Validation Summaries
					vsSummaryConfig2.Enabled = false;
					// Only the room summary is enabled, so only room errors are listed.
					vsSummaryRoom.Enabled = true;

					rfMaxUser.Enabled = true;
					rfRoomDesc.Enabled = true;
					rfRoomName.Enabled = true;

					cvMaxUser.Enabled = true;
					cvRoomDesc.Enabled = true;
					cvRoomName.Enabled = true;
					cvValidFrom.Enabled = true;
					cvValidTo.Enabled = true;
					cvValidFromTime.Enabled = true;
					cvValidToTime.Enabled = true;
					cvRoomSal.Enabled = true;

					rfRoomType.Enabled = true;

					// Disabled validators count as valid when Validate runs, so only the room
					// fields decide IsValid here.
					Page.Validate(); //required --> run CustomValidators				

				if(Page.IsValid)  //value OK
				{
					// Rebinding here refreshes dgRooms.Items from the server before the name
					// lookup below.
					getRoomData();
					

					//get adminserver information
					objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

					//save room info
					GCRoom	room = new GCRoom();

					// SelectedValue must parse as a boolean such as True or False; anything else
					// throws FormatException, which the catch below reports.
					room.bolRoomEnabled = Convert.ToBoolean(radRoomEnabled.SelectedValue);
					
					// Dates and times are parsed with de-DE whatever the thread culture is, so a
					// date is read day first, matching the dd.MM.yyyy text that
					// dgRooms_EditCommand writes.
					CultureInfo objCultInf = new CultureInfo("de-DE");
					// Both dates must be filled. If either one is empty, both become
					// DateTime.MinValue, so a single date is dropped.
					if (txbValidFrom.Text == "" || txbValidTo.Text =="")
					{
						room.dtVAlidFrom = DateTime.MinValue;
						room.dtVAlidTo = DateTime.MinValue;
					}
					else
					{
						room.dtVAlidFrom = Convert.ToDateTime(txbValidFrom.Text, objCultInf);
						room.dtVAlidTo = Convert.ToDateTime(txbValidTo.Text, objCultInf);
					}
									
					// The same pair rule applies to the times. A time-only text parses to that
					// time on the current date.
					if (txbValidFromTime.Text == "" || txbValidToTime.Text =="")
					{
						room.dtVAlidFromTime = DateTime.MinValue;
						room.dtVAlidToTime = DateTime.MinValue;
					}
					else
					{
						room.dtVAlidFromTime = Convert.ToDateTime(txbValidFromTime.Text, objCultInf);
						room.dtVAlidToTime = Convert.ToDateTime(txbValidToTime.Text, objCultInf);
					}

					// The max-user pattern allows any number of digits, so a value beyond the
					// Int32 range throws OverflowException here, and the catch below reports it.
					room.intMaxUsers = Convert.ToInt32(txbMaxUser.Text);
					room.strRoomDesc = txbRoomDesc.Text;
					room.strRoomName = txbRoomName.Text;
					// The room type is sent as the selected item's value, parsed as an integer.
					room.intRoomType = Convert.ToInt32(ddlRoomType.SelectedValue);
					room.strRoomSalutation = txbRoomSal.Text;

					// Add or change is decided by name alone: the typed name is compared
					// case-sensitively with each decoded name in dgRooms.Items. Selecting room A
					// and renaming it to B therefore adds B and leaves A in place.
					bool roomExist = false;
					for (int i =0; i < dgRooms.Items.Count;i++)
					{
						if(room.strRoomName == Server.HtmlDecode(dgRooms.Items[i].Cells[0].Text) )
						{
							roomExist = true;
							break;
						}
					}
					if(roomExist) 
					{
						objClient.changeRoom(room);
					}
					else
					{
						objClient.addRoom(room);
					}
					
					// Both grids are rebound after the write. getUserData uses
					// ViewState["selectedRoom"], the room last picked in the grid, which need not
					// be the one just saved.
					getRoomData(); 
					getUserData();
				}
			}
			catch (Exception ex)
			{
				string messageEx = ex.Message;
				lblErrorLabel.Text = "lbRoomChange_Click(): " + messageEx;
				lblErrorLabel.Visible = true;
			}
		}

		/// <summary>
		/// Deletes the room named in the first cell of the clicked row, decoded from its HTML form,
		/// and rebinds the list; failures are swallowed without a message.
		/// </summary>
		private void dgRooms_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			try 
			{

				//get adminserver information
				objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

				objClient.deleteRoom(Server.HtmlDecode(e.Item.Cells[0].Text));

				getRoomData();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Loads the clicked room into the form, remembers it in ViewState, fills the user grids
		/// and opens the details section.
		/// </summary>
		private void dgRooms_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// A delete button in the grid also raises ItemCommand, which is wired to this method;
			// this test keeps a delete click from loading the room that is being removed.
			if (e.CommandName.ToLower() != "delete")
			{
				// Rows whose first cell is empty are ignored.
				if (e.Item.Cells[0].Text != null && e.Item.Cells[0].Text != "")
				{
					// ViewState travels with the page, so later postbacks from this page know the
					// selected room; getUserData and the affiliation handlers read it.
					this.ViewState.Add("selectedRoom", Server.HtmlDecode(e.Item.Cells[0].Text));
					this.ViewState.Add("selectedIndex", e.Item.ItemIndex);

					objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

					// The room comes back as a positional list: 0 name, 1 enabled flag, 2
					// description, 3 max users, 4 and 5 valid-from and valid-to dates, 6 and 7
					// from and to times, 8 room type, 9 salutation.
					ArrayList room = objClient.getRoom(Server.HtmlDecode(e.Item.Cells[0].Text));

					txbMaxUser.Text = room[3].ToString();
					txbRoomDesc.Text = room[2].ToString();
					txbRoomName.Text = room[0].ToString();
					// The room type number is used as the list position here, while
					// lbRoomChange_Click sends the item's value; the two agree only when item i
					// has the value i.
					ddlRoomType.SelectedIndex = Convert.ToInt32(room[8]);
					txbRoomSal.Text = room[9].ToString();

					CultureInfo objCultInf = new CultureInfo("de-DE");
					// Null or empty values leave the box blank. Other values are re-parsed as
					// de-DE and written back as dd.MM.yyyy or HH:mm:ss, the forms that the room
					// validators and lbRoomChange_Click parse.
					txbValidFrom.Text = room[4] != null && room[4].ToString() != "" ? Convert.ToDateTime(room[4].ToString(),objCultInf).ToString("dd.MM.yyyy") : "";
					txbValidTo.Text = room[5] != null && room[5].ToString() != "" ? Convert.ToDateTime(room[5].ToString(),objCultInf).ToString("dd.MM.yyyy") : "";
					txbValidFromTime.Text = room[6] != null && room[6].ToString() != "" ? Convert.ToDateTime(room[6].ToString(),objCultInf).ToString("HH:mm:ss") : "";
					txbValidToTime.Text = room[7] != null && room[7].ToString() != "" ? Convert.ToDateTime(room[7].ToString(),objCultInf).ToString("HH:mm:ss") : "";

					// The first option is selected only when the flag converts to 1; null or any
					// other number selects the second.
					radRoomEnabled.Items[0].Selected = room[1] != null && Convert.ToInt32(room[1]) == 1;
					radRoomEnabled.Items[1].Selected = !(room[1] != null && Convert.ToInt32(room[1]) == 1);

					getUserData();

					// The section opens directly here, without the selection check that
					// ImageButtonRoomDetails_Click applies.
					DivRoomDetailsGeneral.Visible = true;
					ImageButtonRoomDetails.ImageUrl = "img/minus2.gif";
				}
			}
		}

		/// <summary>
		/// Makes the clicked user a moderator or outcast of the selected room, unless they already
		/// appear in either grid. getUserData runs first so that both grids reflect the server
		/// before the check.
		/// </summary>
		private void dgUsers_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

			getUserData();

			// All three grids hold HTML-encoded JIDs, so the cells are compared encoded; a match
			// means the user already holds one of the two roles, and nothing is changed.
			for (int i = 0; i < dgModerator.Items.Count; i++)
			{
				if (e.Item.Cells[0].Text == dgModerator.Items[i].Cells[0].Text)
				{
					return;
				}
			}

			for (int i = 0; i < dgOutcast.Items.Count; i++)
			{
				if (e.Item.Cells[0].Text == dgOutcast.Items[i].Cells[0].Text)
				{
					return;
				}
			}

			// Only SetModerator and SetOutcast make a call, and the numeric arguments go to
			// setRoomAffiliation as they stand; any other command name just rebinds.
			switch (e.CommandName.ToString())
			{
				case "SetModerator":
					objClient.setRoomAffiliation(this.ViewState["selectedRoom"].ToString(), Server.HtmlDecode(e.Item.Cells[0].Text), 2, 0);
					break;

				case "SetOutcast":
					objClient.setRoomAffiliation(this.ViewState["selectedRoom"].ToString(), Server.HtmlDecode(e.Item.Cells[0].Text), 4, 0);
					break;
			}
			getUserData();
		}

		/// <summary>
		/// Removes the moderator entry for the clicked JID in the selected room, then rebinds. It
		/// needs ViewState["selectedRoom"] and lets client errors propagate.
		/// </summary>
		private void dgModerator_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			//get adminserver information
			objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);
			objClient.setRoomAffiliation(this.ViewState["selectedRoom"].ToString(), Server.HtmlDecode(e.Item.Cells[0].Text), 2,1);

			getUserData();
		}

		/// <summary>
		/// Does the same for an outcast entry, with its own numeric arguments.
		/// </summary>
		private void dgOutcast_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			//get adminserver information
			objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);

			objClient.setRoomAffiliation(this.ViewState["selectedRoom"].ToString(), Server.HtmlDecode(e.Item.Cells[0].Text), 4,2);

			getUserData();
		}

		/// <summary>
		/// A page change only records the new index; the grid shows the new page once it is
		/// rebound, so each of these handlers sets CurrentPageIndex and then reloads its data.
		/// </summary>
		protected void OnRoomsGrid_Change(Object sender, DataGridPageChangedEventArgs e)
		{
			dgRooms.CurrentPageIndex = e.NewPageIndex;
			getRoomData();
		}

		/// <summary>
		/// getUserData rebinds all three user grids, and the other two stay on their current pages.
		/// </summary>
		protected void OnUsersGrid_Change(Object sender, DataGridPageChangedEventArgs e)
		{
			dgUsers.CurrentPageIndex = e.NewPageIndex;
			getUserData();
		}

		protected void OnModeratorGrid_Change(Object sender, DataGridPageChangedEventArgs e)
		{
			dgModerator.CurrentPageIndex = e.NewPageIndex;
			getUserData();
		}

		protected void OnOutcastGrid_Change(Object sender, DataGridPageChangedEventArgs e)
		{
			dgOutcast.CurrentPageIndex = e.NewPageIndex;
			getUserData();
		}

		/// <summary>
		/// Like most validators here, this one trims the input and writes it back to the box, so
		/// the save code that reads the box later gets the trimmed text. It accepts one to four
		/// digits: 30 passes, while 10000 and -1 fail.
		/// </summary>
		protected void validateAuthTimeOut(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbAuthTimeout.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[0-9]{1,4}$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				// The message is set only on failure, from rm in the current UI culture.
				cvAuthTimeout.ErrorMessage = rm.GetString("validateAuthTimeOut");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Same rule for the idle timeout: one to four digits, so 0 to 9999.
		/// </summary>
		protected void validateIdleTimeOut(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbIdleTimeout.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[0-9]{1,4}$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvIdleTimeout.ErrorMessage = rm.GetString("validateIdleTimeOut");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Accepts 1 to 50 ASCII letters, digits, underscores or hyphens after trimming. my-room_1
		/// passes; my room fails on the space, and umlauts fail as well.
		/// </summary>
		protected void validateRoomName(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbRoomName.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[A-Za-z0-9_-]{1,50}$"); //Alles außer Umlaute und Leerzeichen

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvRoomName.ErrorMessage = rm.GetString("validateRoomName");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Works like the room name, but allows up to 100 characters and inner spaces; leading and
		/// trailing spaces are gone after trimming.
		/// </summary>
		protected void validateRoomDesc(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbRoomDesc.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[A-Za-z0-9 _\-]{1,100}$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvRoomDesc.ErrorMessage = rm.GetString("validateRoomDesc");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Allows the description's characters plus . ? ! * # ' and +, 1 to 100 of them; a comma or
		/// a colon fails.
		/// </summary>
		protected void validateRoomSal(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbRoomSal.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[A-Za-z0-9 _\-\.\?!\*#'\+\-]{1,100}$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvRoomSal.ErrorMessage = rm.GetString("validateRoomSal");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Passes when the text parses as a de-DE date; there is no trimming or write-back.
		/// </summary>
		protected void validateValidFrom(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;

			if (strArgsValue != null || strArgsValue != "")
			{
				try
				{
					CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");
					System.Convert.ToDateTime(strArgsValue, MyCultInf);
					objArgs.IsValid = true;
				}
				catch 
				{
					cvValidFrom.ErrorMessage = rm.GetString("validateValidFrom");
					objArgs.IsValid = false;
				}
			}
			else
			{
				objArgs.IsValid = true;
			}
		}

		/// <summary>
		/// Passes when the end date parses and falls on or after the start date in txbValidFrom, so
		/// equal dates pass. When the start box is empty or unparsable, the parse throws and this
		/// field fails with the validateValidTo message; the earlier-date branch sets no message of
		/// its own.
		/// </summary>
		protected void validateValidTo(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;

			if (strArgsValue != null || strArgsValue != "")
			{
				try
				{
					CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");
					System.Convert.ToDateTime(strArgsValue, MyCultInf);
					
					DateTime MyDateParam = System.Convert.ToDateTime(strArgsValue, MyCultInf);
					DateTime MyDateParamOLD = System.Convert.ToDateTime(txbValidFrom.Text, MyCultInf);

					if (MyDateParam >= MyDateParamOLD)
					{
						objArgs.IsValid = true;
					}
					else
					{
						objArgs.IsValid = false;
					}
				}
				catch (Exception ex)
				{
					cvValidTo.ErrorMessage = rm.GetString("validateValidTo");
					objArgs.IsValid = false;
				}
			}
			else
			{
				objArgs.IsValid = true;
			}
		}

		/// <summary>
		/// Checks the end time against the start time only where the dates leave the order open. If
		/// either date box has text, both dates must parse. An end date later than the start date
		/// accepts any time; otherwise the end time must be strictly later, so 08:00:00 to 17:00:00
		/// passes and 17:00:00 to 08:00:00 fails.
		/// </summary>
		protected void validateValidToTime(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;

			if (strArgsValue != null || strArgsValue != "")
			{
				try
				{
					CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");
					System.Convert.ToDateTime(strArgsValue, MyCultInf);

					if (txbValidFrom.Text != "" || txbValidTo.Text !="")
					{
						DateTime MyDateFrom = System.Convert.ToDateTime(txbValidFrom.Text, MyCultInf);
						DateTime MyDateTo = System.Convert.ToDateTime(txbValidTo.Text, MyCultInf);

						// Both times parse onto the current date, so comparing them compares time
						// of day.
						DateTime MyDateParam = System.Convert.ToDateTime(strArgsValue, MyCultInf);
						DateTime MyDateParamOLD = System.Convert.ToDateTime(txbValidFromTime.Text, MyCultInf);

						if ( (MyDateFrom < MyDateTo))  //end later then start times
						{
							objArgs.IsValid = true;
						}
						else if (MyDateParam > MyDateParamOLD)
						{
							objArgs.IsValid = true;
						}
						else
						{
							objArgs.IsValid = false;
						}
					}
					else
					{
						DateTime MyDateParam = System.Convert.ToDateTime(strArgsValue, MyCultInf);
						DateTime MyDateParamOLD = System.Convert.ToDateTime(txbValidFromTime.Text, MyCultInf);

						if (MyDateParam > MyDateParamOLD)
						{
							objArgs.IsValid = true;
						}
						else
						{
							objArgs.IsValid = false;
						}
					}
				}
				catch (Exception ex)
				{
					cvValidToTime.ErrorMessage = rm.GetString("validateValidToTime");
					objArgs.IsValid = false;
				}
			}
			else
			{
				objArgs.IsValid = true;
			}
		}

		/// <summary>
		/// Passes when the text parses as a de-DE time or date; the order against the end time is
		/// checked in validateValidToTime.
		/// </summary>
		protected void validateValidFromTime(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;

			if (strArgsValue != null || strArgsValue != "")
			{
				try
				{
					CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");
					System.Convert.ToDateTime(strArgsValue, MyCultInf);
					objArgs.IsValid = true;
				}
				catch 
				{
					cvValidFromTime.ErrorMessage = rm.GetString("validateValidFromTime");
					objArgs.IsValid = false;
				}
			}
			else
			{
				objArgs.IsValid = true;
			}
		}

		/// <summary>
		/// Digits only, with no upper bound, so 0 passes; a digit string too long for Int32 passes
		/// here and throws later in lbRoomChange_Click, which reports it.
		/// </summary>
		protected void validateMaxUser(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbMaxUser.Text = strArgsValue;
			
			Regex objRegex = new Regex(@"^[0-9]+$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvMaxUser.ErrorMessage = rm.GetString("validateMaxUser");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// An unchanged domain passes without further checks. A changed one is rejected outright
		/// while ValServerName is 0; with 1 it is trimmed, written back and matched against the
		/// pattern.
		/// </summary>
		protected void validateJidDomain(object objSource, ServerValidateEventArgs objArgs)
		{
			string tmpStr = Session["JidDomain"] != null ? Session["JidDomain"].ToString() : "";
			if(objArgs.Value	!= tmpStr )
			{
				// If there is an error message, stop processing and show the Error Message
				if( Session["ValServerName"] != null  && Convert.ToInt32( Session["ValServerName"] ) == 0)
				{
					cvJidDomain.ErrorMessage = rm.GetString("validateJidDomain");
					objArgs.IsValid = false;
					return; // Error message has been shown -> stop
				}
				
				string strArgsValue = objArgs.Value;
				strArgsValue = strArgsValue.Trim();
				txbJidDomain.Text = strArgsValue;

				Regex objRegex = new Regex(@"^*[A-Za-z0-9_-]{1,25}$"); //Alles außer Umlaute und Leerzeichen

				if (objRegex.IsMatch(strArgsValue))
				{
					objArgs.IsValid = true;
				}
				else
				{
					cvJidDomain.ErrorMessage = rm.GetString("validateJidDomain_1");
					objArgs.IsValid = false;
				}
			}
			else
				objArgs.IsValid = true;
		}

		/// <summary>
		/// Checks digits first, then the range: 0 to 10 pass and 11 fails. A digit string beyond
		/// the Int32 range makes Convert.ToInt32 throw OverflowException out of validation.
		/// </summary>
		protected void validateMessageHistory(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbMessageHistory.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[0-9]+$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvMessageHistory.ErrorMessage = rm.GetString("validateMessageHistory");
				objArgs.IsValid = false;
				return;
			}

			if (Convert.ToInt32(strArgsValue) > 10 || Convert.ToInt32(strArgsValue) < 0)
			{
				cvMessageHistory.ErrorMessage = rm.GetString("validateMessageHistory");
				objArgs.IsValid = false;
			}
			else
			{
				objArgs.IsValid = true;
			}

		}

		/// <summary>
		/// Digits only, any number of them, with no range check.
		/// </summary>
		protected void validateMessageTimeOut(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbMessageTimeOut.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[0-9]+$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvMessageTimeOut.ErrorMessage = rm.GetString("validateMessageTimeOut");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Accepts one to five digits, so 0 to 99999 pass. It runs only when UpdateSettings2 has
		/// enabled it for a checked S2S box.
		/// </summary>
		protected void validateS2SPort(object objSource, ServerValidateEventArgs objArgs)
		{
			string strArgsValue = objArgs.Value;
			strArgsValue = strArgsValue.Trim();
			txbS2SPort.Text = strArgsValue;

			Regex objRegex = new Regex(@"^[0-9]{1,5}$");

			if (objRegex.IsMatch(strArgsValue))
			{
				objArgs.IsValid = true;
			}
			else
			{
				cvS2SPort.ErrorMessage = rm.GetString("validateS2SPort");
				objArgs.IsValid = false;
			}
		}

		/// <summary>
		/// Unchecking clears and disables the port box. Checking fetches the port stored on the
		/// server, so a value typed before unchecking is not restored.
		/// </summary>
		protected void cbxS2S_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbxS2S.Checked == false)
			{
				txbS2SPort.Enabled = false;
				txbS2SPort.Text = "";
			}
			else
			{
				objClient = new GroupChatClient(strAdminHost, intAdminPort, ProtocolType.XML);
				txbS2SPort.Enabled = true;
				txbS2SPort.Text = objClient.getS2SPort().ToString();
			}
		}

		private void lbtBackToPage_Click(object sender, System.EventArgs e)
		{
		}		
		
		#region Button Slider
		/// <summary>
		/// Each slider button toggles its section and swaps the plus and minus images along with
		/// localized alt texts. stopAllValidation runs first so that summaries from the room or
		/// settings groups are not shown while a section is only being opened or closed.
		/// </summary>
		private void ImageButtonRoomList_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			stopAllValidation();

			if (DivDBGrid.Visible == true)
			{
				DivDBGrid.Visible = false;
				ImageButtonRoomList.ImageUrl = "img/plus2.gif";
				ImageButtonRoomList.AlternateText = rm.GetString("ImageButtonRoomList.AlternateText_0");
			}
			else
			{
				DivDBGrid.Visible = true;
				ImageButtonRoomList.ImageUrl = "img/minus2.gif";
				ImageButtonRoomList.AlternateText = rm.GetString("ImageButtonRoomList.AlternateText_1");
			}
		}

		private void ImageButtonRoomDetails_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			stopAllValidation();

			if (DivRoomDetailsGeneral.Visible == true)
			{
				DivRoomDetailsGeneral.Visible = false;
				ImageButtonRoomDetails.ImageUrl = "img/plus2.gif";
				ImageButtonRoomDetails.AlternateText = rm.GetString("ImageButtonRoomDetails.AlternateText_0");
			}
			else
			{
				// While SelectedIndex is -1, as lbCreateRoom_Click leaves it, this button can
				// close the section but not open it.
				if (dgRooms.SelectedIndex != -1)
				{
					DivRoomDetailsGeneral.Visible = true;
					ImageButtonRoomDetails.ImageUrl = "img/minus2.gif";
					ImageButtonRoomDetails.AlternateText = rm.GetString("ImageButtonRoomDetails.AlternateText_1");
				}
			}
		}

		private void ImageButtonUserDetails_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			stopAllValidation();

			if (DivUserList.Visible == true)
			{
				DivUserList.Visible = false;
				ImageButtonUserDetails.ImageUrl = "img/plus2.gif";
				ImageButtonUserDetails.AlternateText = rm.GetString("ImageButtonUserDetails.AlternateText_0");
			}
			else
			{
				// The user list likewise opens only while a grid row is selected.
				if (dgRooms.SelectedIndex != -1)
				{
					DivUserList.Visible = true;
					ImageButtonUserDetails.ImageUrl = "img/minus2.gif";
					ImageButtonUserDetails.AlternateText = rm.GetString("ImageButtonUserDetails.AlternateText_1");
				}
			}
		}

		private void ImageButtonChatLog_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			stopAllValidation();

			if (divChatLog.Visible == true)
			{
				divChatLog.Visible = false;
				ImageButtonChatLog.ImageUrl = "img/plus2.gif";
				ImageButtonChatLog.AlternateText = rm.GetString("ImageButtonChatLog.AlternateText_0");
			}
			else
			{
				divChatLog.Visible = true;
				ImageButtonChatLog.ImageUrl = "img/minus2.gif";
				ImageButtonChatLog.AlternateText = rm.GetString("ImageButtonChatLog.AlternateText_1");
			}
		}
		
		/// <summary>
		/// Only the summaries are disabled; the validators keep their Enabled state until
		/// UpdateSettings2 or lbRoomChange_Click sets it again before validating.
		/// </summary>
		private void stopAllValidation()
		{
			vsSummaryRoom.Enabled = false;
			vsRoomAffiliatoin.Enabled = false;
			vsSummaryConfig2.Enabled = false;
		}
		#endregion

		/// <summary>
		/// Delegates to UpdateSettings2, which validates the settings group and saves it.
		/// </summary>
		protected void lbtSaveConfig2_Click(object sender, System.EventArgs e)
		{
			UpdateSettings2();
		}

		private void ImageButtonServerConfig2_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			stopAllValidation();

			if (ServerConfig2.Visible == true)
			{
				ServerConfig2.Visible = false;
				ImageButtonServerConfig2.ImageUrl = "img/plus2.gif";
				ImageButtonServerConfig2.AlternateText = rm.GetString("ImageButtonServerConfig2.AlternateText_0");
			}
			else
			{
				ServerConfig2.Visible = true;
				ImageButtonServerConfig2.ImageUrl = "img/minus2.gif";
				ImageButtonServerConfig2.AlternateText = rm.GetString("ImageButtonServerConfig2.AlternateText_1");
			}
		}

		/// <summary>
		/// Builds a filtered chat-log query from the log fields and collects every input error as
		/// text instead of stopping at the first. Filters left unset keep their defaults: 50 rows,
		/// start 0, null strings and DateTime.MinValue dates. The query runs only if no field
		/// failed, and its results are bound to the two log grids.
		/// </summary>
		protected void lbtShowLog_Click(object sender, System.EventArgs e)
		{
			CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");

			// Hidden first so that an error from an earlier request does not stay visible when
			// this run succeeds.
			lblErrorLabel.Visible = false;

			int intResultsPerQuery = 50;
			int intResultsStartFrom = 0;
			string strUserID = null;
			string strRoomID = null;
			string strSearchString = null;
			bool isJabberID = true;
			DateTime startDate = DateTime.MinValue;
			DateTime endDate = DateTime.MinValue;
			DateTime startTime = DateTime.MinValue;
			DateTime endTime = DateTime.MinValue;
			bool ok = true;
			// strError starts null; in C#, null plus a string gives that string, so the first +=
			// yields just the first message.
			string strError = null;

			//intResultsPerQuery
			if (txtLogResultsPerPage.Text != null && txtLogResultsPerPage.Text !="")
			{
				try
				{
					// Only 1 to 99 rows are accepted: 0 and 100 fail with the ShowLog_0 message,
					// and an empty box keeps 50.
					if(int.Parse(txtLogResultsPerPage.Text) > 0 && int.Parse(txtLogResultsPerPage.Text) < 100)
					{
						intResultsPerQuery = int.Parse(txtLogResultsPerPage.Text);
					}
					else
					{
						strError += rm.GetString("ShowLog_0");
						ok = false; 
					}
				}
				catch (Exception ex)
				{
					strError += "txtLogResultsPerPage: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//intResultsStartFrom
			if (txtLogResultsStartingFrom.Text != null && txtLogResultsStartingFrom.Text !="")
			{
				try
				{
					// Any integer is taken, with no range check; non-numeric text adds the
					// parser's message.
					intResultsStartFrom = int.Parse(txtLogResultsStartingFrom.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogResultsStartingFrom: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//strUserID
			if (txtLogUserID.Text != null && txtLogUserID.Text !="")
			{
				try
				{
					// The filter text is sent HTML-encoded. For example, "a&b" reaches getChatLog
					// as "a&amp;b".
					strUserID = Server.HtmlEncode(txtLogUserID.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogUserID: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//strRoomID
			if (txtLogRoomID.Text != null && txtLogRoomID.Text !="")
			{
				try
				{
					strRoomID = Server.HtmlEncode(txtLogRoomID.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogRoomID: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//strSearchString
			if (txtLogSearchString.Text != null && txtLogSearchString.Text !="")
			{
				try
				{
					strSearchString = Server.HtmlEncode(txtLogSearchString.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogSearchString: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//startDate
			if (txtLogStartDate.Text != null && txtLogStartDate.Text !="")
			{
				try
				{
					// Dates use de-DE, so the day comes before the month; Convert.ToDateTime and
					// DateTime.Parse behave alike for non-null text.
					startDate = Convert.ToDateTime(txtLogStartDate.Text, MyCultInf);
				}
				catch 
				{
					strError += rm.GetString("ShowLog_1");
					ok = false;
				}
			}

			//endDate
			if (txtLogEndDate.Text != null && txtLogEndDate.Text !="")
			{
				try
				{
					endDate = DateTime.Parse(txtLogEndDate.Text, MyCultInf);
				}
				catch 
				{
					strError += rm.GetString("ShowLog_2");
					ok = false;
				}
			}

			//startTime
			if (txtLogStartTime.Text != null && txtLogStartTime.Text !="")
			{
				try
				{
					// A time-only entry parses onto the current date.
					startTime = DateTime.Parse(txtLogStartTime.Text, MyCultInf);
				}
				catch 
				{
					strError += rm.GetString("ShowLog_3");
					ok = false;
				}
			}

			//endTime
			if (txtLogEndTime.Text != null && txtLogEndTime.Text !="")
			{
				try
				{
					endTime = DateTime.Parse(txtLogEndTime.Text, MyCultInf);
				}
				catch 
				{
					strError += rm.GetString("ShowLog_4");
					ok = false;
				}
			}

			//boolean isJid
			try
			{
				// An unselected list gives an empty value, which bool.Parse rejects with
				// FormatException; True and False parse in any letter case.
				isJabberID = bool.Parse(radIsJid.SelectedValue);
			}
			catch (Exception ex)
			{
				strError += "isJabberId: " + ex.Message + "<br />";
				ok = false;
			}


			try
			{
				if (ok)
				{
					// objClient is not created in this handler. It is the client that getRoomData
					// assigned during Page_Load of this same request. Tables[0] holds the log rows
					// and Tables[1] the result info. Both are encoded before binding because the
					// grid renders cell text as HTML.
					dsChatLog =  objClient.getChatLog(intResultsPerQuery, intResultsStartFrom, startDate, endDate, startTime, endTime, strUserID, isJabberID, strRoomID, strSearchString);
					HtmlEncodeTextColumns(dsChatLog.Tables[0]);
					HtmlEncodeTextColumns(dsChatLog.Tables[1]);
					dgrLogResults.DataSource = dsChatLog.Tables[0];
					dgrLogResultsInfo.DataSource = dsChatLog.Tables[1];
					
					dgrLogResults.DataBind();
					dgrLogResultsInfo.DataBind();

					dgrLogResults.Visible = true;
					dgrLogResultsInfo.Visible = true;
				}
			}
			catch (Exception ex)
			{
				// A failing query or bind adds its message after any input errors.
				strError += "getChatLog(): " + ex.Message + "<br />";
			}

			if (strError != null && strError != "")
			{
				lblErrorLabel.Text = strError;
				lblErrorLabel.Visible = true;
			}
		}
		
		/// <summary>
		/// Encodes, in place, each value in writable string columns, so that text such as &lt;b&gt;
		/// renders as &amp;lt;b&amp;gt;. Read-only columns are skipped because assigning to them
		/// throws ReadOnlyException. DBNull cells and columns of other types are left untouched.
		/// </summary>
		private void HtmlEncodeTextColumns(DataTable table)
		{
			foreach (DataColumn column in table.Columns)
			{
				if (column.DataType != typeof(string) || column.ReadOnly)
					continue;
				foreach (DataRow row in table.Rows)
				{
					if (row[column] != DBNull.Value)
						row[column] = Server.HtmlEncode((string)row[column]);
				}
			}
		}
		
		#region Language function
		/// <summary>
		/// Sets the request thread's culture from strLangKey and fills captions, option texts, grid
		/// headers and button images from the resource set. It runs on every request because the
		/// culture belongs to the worker thread, not to the session.
		/// </summary>
		private void GetResources()
		{
			CultureInfo ci = null;
			
			switch ( strLangKey )
			{
				case "de":
					// Sprach- und Regional-Einstellung für den Thread ändern
					ci = new CultureInfo("de-de");
					// CurrentCulture drives date and number formatting, such as the export's short
					// dates; CurrentUICulture decides which localized strings GetString returns.
					Thread.CurrentThread.CurrentCulture = ci;
					Thread.CurrentThread.CurrentUICulture = ci;
					
					break;
				case "en":
					// Sprach- und Regional-Einstellung für den Thread ändern
					ci = new CultureInfo("en-us");
					Thread.CurrentThread.CurrentCulture = ci;
					Thread.CurrentThread.CurrentUICulture = ci;
					break;
			}
			
			// A new ResourceManager is built on each request from the resources embedded in this
			// assembly under this base name.
			rm = new ResourceManager("de.obtatra.groupchat.GCWebControlPage", Assembly.GetExecutingAssembly());
			
			lblSectionRooms.Text = rm.GetString("lblSections");
			lblRoomDetails.Text = rm.GetString("lblRoomDetails");
			lblRoomName.Text = rm.GetString("lblRoomName");
			lblRoomDesc.Text = rm.GetString("lblRoomDesc");
			lblRoomFrom.Text = rm.GetString("lblRoomFrom");
			lblRoomTo.Text = rm.GetString("lblRoomTo");
			lblRoomFromTime.Text = rm.GetString("lblRoomFromTime");
			lblRoomToTime.Text = rm.GetString("lblRoomToTime");
			lblRoomMaxuser.Text = rm.GetString("lblRoomMaxuser");
			lblRoomSalutation.Text = rm.GetString("lblRoomSalutation");
			lblRoomType.Text = rm.GetString("lblRoomType");
			lblRoomStatus.Text = rm.GetString("lblRoomStatus");
			lblRoomUsers.Text = rm.GetString("lblRoomUsers");
			Label1.Text = rm.GetString("Label1");
			lblConfigServerName.Text = rm.GetString("lblConfigServerName");
			lblConfigAuth.Text = rm.GetString("lblConfigAuth");
			lblConfigTimeOutAuth.Text = rm.GetString("lblConfigTimeOutAuth");
			lblConfigTimeOutIdel.Text = rm.GetString("lblConfigTimeOutIdel");
			lblConfigMessageHistory.Text = rm.GetString("lblConfigMessageHistory");
			lblConfigMessageTimeOut.Text = rm.GetString("lblConfigMessageTimeOut");
			lblConfigS2S.Text = rm.GetString("lblConfigS2S");
			lblConfigS2SPort.Text = rm.GetString("lblConfigS2SPort");
			lblConfigForeignClient.Text = rm.GetString("lblConfigForeignClient");
			Label2.Text = rm.GetString("Label2");
			lblLogResultsPerPage.Text = rm.GetString("lblLogResultsPerPage");
			lblLogResultsStartingFrom.Text = rm.GetString("lblLogResultsStartingFrom");
			lblLogUserID.Text = rm.GetString("lblLogUserID");
			lblIsJid.Text = rm.GetString("lblIsJid");
			lblLogRoomID.Text = rm.GetString("lblLogRoomID");
			lblLogSearchString.Text = rm.GetString("lblLogSearchString");
			lblLogStartDate.Text = rm.GetString("lblLogStartDate");
			lblLogEndDate.Text = rm.GetString("lblLogEndDate");
			lblLogStartTime.Text = rm.GetString("lblLogStartTime");
			lblLogEndTime.Text = rm.GetString("lblLogEndTime");

			radRoomEnabled.Items[0].Text = rm.GetString("radRoomEnabled_0");
			radRoomEnabled.Items[1].Text = rm.GetString("radRoomEnabled_1");

			radAuthType.Items[0].Text = rm.GetString("radAuthType_0");
			radAuthType.Items[1].Text = rm.GetString("radAuthType_1");

			radIsJid.Items[0].Text = rm.GetString("radIsJid_0");
			radIsJid.Items[1].Text = rm.GetString("radIsJid_1");

			cbxAuthFallback.Text = rm.GetString("cbxAuthFallback");

			lbtSaveConfig2.Text = rm.GetString("lbtSaveConfig2");
			lbtShowLog.Text = rm.GetString("lbtShowLog");
			lbRoomChange.Text = rm.GetString("lbRoomChange");

			RangeValidator1.ErrorMessage =  rm.GetString("RangeValidator1");


			dgRooms.Columns[0].HeaderText = rm.GetString("EditGrid_0");
			dgRooms.Columns[1].HeaderText = rm.GetString("EditGrid_1");
			dgRooms.Columns[2].HeaderText = rm.GetString("EditGrid_2");
			dgRooms.Columns[3].HeaderText = rm.GetString("EditGrid_3");
			((ButtonColumn)dgRooms.Columns[4]).Text = "<img src='img/select.gif' border=0 alt='" + rm.GetString("dgRooms_0") + "' />";
			((ButtonColumn)dgRooms.Columns[5]).Text = "<img src='img/delete.gif' border=0 alt='" + rm.GetString("dgRooms_1") + "' />";

			dgUsers.Columns[0].HeaderText = rm.GetString("dgUsers_0");
			((ButtonColumn)dgUsers.Columns[1]).Text = "<img src='img/moderator.gif' border=0 alt='" + rm.GetString("dgUsers_1") + "' />";
			((ButtonColumn)dgUsers.Columns[2]).Text = "<img src='img/outcast.gif' border=0 alt='" + rm.GetString("dgUsers_2") + "' />";
			
			// The same resource string serves as the caption and as the icon's alt text.
			lblModeratorLabel.Text = rm.GetString("lblModeratorLabel") + " <img src='img/moderator.gif' border=0 alt='" + rm.GetString("lblModeratorLabel") + "' />";
			dgModerator.Columns[0].HeaderText = rm.GetString("dgModerator_0");
			((ButtonColumn)dgModerator.Columns[1]).Text = "<img src='img/delete.gif' border=0 alt='" + rm.GetString("dgModerator_1") +"' />";

			lblOutCastLabel.Text = rm.GetString("lblOutCastLabel") + " <img src='img/outcast.gif' border=0 alt='" + rm.GetString("lblOutCastLabel") + "' />";
			dgOutcast.Columns[0].HeaderText = rm.GetString("dgOutcast_0");
			((ButtonColumn)dgOutcast.Columns[1]).Text = "<img src='img/delete.gif' border=0 alt='" + rm.GetString("dgOutcast_1") + "' />";

			dgrLogResultsInfo.Columns[0].HeaderText = rm.GetString("dgrLogResultsInfo_0");
			dgrLogResultsInfo.Columns[1].HeaderText = rm.GetString("dgrLogResultsInfo_1");
			dgrLogResultsInfo.Columns[2].HeaderText = rm.GetString("dgrLogResultsInfo_2");
			dgrLogResultsInfo.Columns[3].HeaderText = rm.GetString("dgrLogResultsInfo_3");

			dgrLogResults.Columns[0].HeaderText = rm.GetString("dgrLogResults_0");
			dgrLogResults.Columns[1].HeaderText = rm.GetString("dgrLogResults_1");
			dgrLogResults.Columns[2].HeaderText = rm.GetString("dgrLogResults_2");
			dgrLogResults.Columns[3].HeaderText = rm.GetString("dgrLogResults_3");
			dgrLogResults.Columns[4].HeaderText = rm.GetString("dgrLogResults_4");
			dgrLogResults.Columns[5].HeaderText = rm.GetString("dgrLogResults_5");
		}
		#endregion

		/// <summary>
		/// Writes every log row that matches the filters to the response as a downloadable text
		/// file. Parsing mirrors lbtShowLog_Click without the paging fields, and its date and time
		/// errors use fixed text instead of rm.
		/// </summary>
		protected void bltExport_Click(object sender, System.EventArgs e)
		{
			CultureInfo MyCultInf = new System.Globalization.CultureInfo("de-DE");

			lblErrorLabel.Visible = false;

			string strUserID = null;
			string strRoomID = null;
			string strSearchString = null;
			bool isJabberID = true;
			DateTime startDate = DateTime.MinValue;
			DateTime endDate = DateTime.MinValue;
			DateTime startTime = DateTime.MinValue;
			DateTime endTime = DateTime.MinValue;
			bool ok = true;
			string strError = null;

			//strUserID
			if (txtLogUserID.Text != null && txtLogUserID.Text !="")
			{
				try
				{
					strUserID = Server.HtmlEncode(txtLogUserID.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogUserID: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//strRoomID
			if (txtLogRoomID.Text != null && txtLogRoomID.Text !="")
			{
				try
				{
					strRoomID = Server.HtmlEncode(txtLogRoomID.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogRoomID: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//strSearchString
			if (txtLogSearchString.Text != null && txtLogSearchString.Text !="")
			{
				try
				{
					strSearchString = Server.HtmlEncode(txtLogSearchString.Text);
				}
				catch (Exception ex)
				{
					strError += "txtLogSearchString: " + ex.Message + "<br />";
					ok = false;
				}
			}

			//startDate
			if (txtLogStartDate.Text != null && txtLogStartDate.Text !="")
			{
				try
				{
					startDate = Convert.ToDateTime(txtLogStartDate.Text, MyCultInf);
				}
				catch 
				{
					strError += "'Start Date' ist kein g&uuml;ltiges Datum.<br />";
					ok = false;
				}
			}

			//endDate
			if (txtLogEndDate.Text != null && txtLogEndDate.Text !="")
			{
				try
				{
					endDate = DateTime.Parse(txtLogEndDate.Text, MyCultInf);
				}
				catch 
				{
					strError += "'End Date' ist kein g&uuml;ltiges Datum.<br />";
					ok = false;
				}
			}

			//startTime
			if (txtLogStartTime.Text != null && txtLogStartTime.Text !="")
			{
				try
				{
					startTime = DateTime.Parse(txtLogStartTime.Text, MyCultInf);
				}
				catch 
				{
					strError += "'Start Time' ist keine g&uuml;ltige Uhrzeit.<br />";
					ok = false;
				}
			}

			//endTime
			if (txtLogEndTime.Text != null && txtLogEndTime.Text !="")
			{
				try
				{
					endTime = DateTime.Parse(txtLogEndTime.Text, MyCultInf);
				}
				catch 
				{
					strError += "'End Time' ist keine g&uuml;lige Uhrzeit.<br />";
					ok = false;
				}
			}

			//boolean isJid
			try
			{
				isJabberID = bool.Parse(radIsJid.SelectedValue);
			}
			catch (Exception ex)
			{
				strError += "isJabberId: " + ex.Message + "<br />";
				ok = false;
			}


			// On success the file replaces the page output, because Response.End stops the
			// request; the error display below is therefore reached only when parsing failed.
			if (ok)
			{
				// objClient here is also the client set by getRoomData in Page_Load. getChatLogAll takes
				// no page size or start index, so every matching row is exported.
				dsChatLog =  objClient.getChatLogAll(startDate, endDate, startTime, endTime, strUserID, isJabberID, strRoomID, strSearchString);

				// Clearing removes any output buffered so far, so the download holds only log
				// lines.
				Response.Clear();
				Response.Charset = ""; 
				// The file name takes the day, month and year from the server clock without
				// padding, so a single-digit day adds a single digit.
				Response.AddHeader("Content-Disposition", "attachment; filename=GroupChatLog_"+DateTime.Now.Day+"_"+DateTime.Now.Month+"_"+DateTime.Now.Year +".txt");
				// The generic binary type together with the attachment header makes the browser
				// save the file instead of showing it.
				Response.ContentType = "application/octet-stream";

				for (int i = 0; i <= dsChatLog.Tables[0].Rows.Count - 1; i++)
				{
					// Columns are read by position: 0 date, 1 time, 2 from, 3 to, 4 message, 5
					// JID. Fields are tab-separated, and the dates and times follow the thread
					// culture set in GetResources. An empty table produces an empty file.
					Response.Output.WriteLine("Date:"+Convert.ToDateTime(dsChatLog.Tables[0].Rows[i][0]).ToShortDateString()+
						"\tTime:"+Convert.ToDateTime(dsChatLog.Tables[0].Rows[i][1]).ToShortTimeString()+""+
						"\tFrom:"+dsChatLog.Tables[0].Rows[i][2]+
						"\tTo:"+dsChatLog.Tables[0].Rows[i][3]+
						"\tMessage:"+dsChatLog.Tables[0].Rows[i][4]+
						"\tJID:"+dsChatLog.Tables[0].Rows[i][5]);
				}

				// Flush sends the written lines before End finishes the response.
				Response.Output.Flush();
				Response.End();
			}

			if (strError != null && strError != "")
			{
				lblErrorLabel.Text = strError;
				lblErrorLabel.Visible = true;
			}
		}

		/// <summary>
		/// Prepares the form for a new room: it clears the grid selection and every field, opens
		/// the details section and preselects the first enabled option. ViewState["selectedRoom"]
		/// is not cleared, and lbRoomChange_Click later decides between add and change by the typed
		/// name alone.
		/// </summary>
		protected void lbCreateRoom_Click(object sender, System.EventArgs e)
		{
			dgRooms.SelectedIndex = -1;
				
			DivRoomDetailsGeneral.Visible = true;
			ImageButtonRoomDetails.ImageUrl = "img/minus2.gif";
			ImageButtonRoomDetails.AlternateText = rm.GetString("ImageButtonRoomDetails.AlternateText_1");

			txbRoomName.Text = "";
			txbRoomDesc.Text = "";
			txbValidFrom.Text = "";
			txbValidTo.Text = "";
			txbValidFromTime.Text = "";
			txbValidToTime.Text = "";
			txbMaxUser.Text = "";
			txbRoomSal.Text = "";
			ddlRoomType.SelectedIndex = -1;
			radRoomEnabled.Items[0].Selected = true;
			radRoomEnabled.Items[1].Selected = false;


		}

		

	}
}
