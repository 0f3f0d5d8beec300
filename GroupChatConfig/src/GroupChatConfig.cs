/*
 * Edits the GroupChat server settings in a Windows Forms dialog and applies them by restarting
 * services. Load reads the ports, update schedule, mail settings and language from
 * HKLM\Software\<strRegBranch> and the database port from postgresql.conf, then picks the culture
 * and loads localized texts. Apply first checks and writes a changed database port, then checks
 * and stores the other settings in the registry, then stops WebControl and Server and starts them
 * again. Fields carry state between these steps: DBPort and objPGConfAL keep what was read from
 * the config file, hshServiceSettings the stored ports, strupdatebutton the loaded interval, and
 * richTextBoxMessages collects the messages shown to the user.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Security.Principal;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using de.obtatra.sharedcommon;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Settings form that edits the service ports, the update schedule and error mailing, then
	/// restarts the GroupChat services.
	/// </summary>
	public class GroupChatConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblUpdateUrl;
		private System.Windows.Forms.Label lblUpdateInterval;
		private System.Windows.Forms.TextBox txtBoxUpdateUrl;
		private System.Windows.Forms.GroupBox groupUpdate;
		private System.Windows.Forms.GroupBox groupConnection;
		private System.Windows.Forms.RadioButton radiodaily;
		private System.Windows.Forms.RadioButton radiomonthly;
		private System.Windows.Forms.RadioButton radioweekly;
		private System.Windows.Forms.CheckBox checkBoxautoUpdate;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabEmail;
		private System.Windows.Forms.TabPage tabService;
		private System.Windows.Forms.TabPage tabUpdate;
		private System.Windows.Forms.RichTextBox richTextBoxMessages;
		private System.Windows.Forms.Label lblMessages;

		private System.Windows.Forms.Label lblSmtpServer;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.CheckBox checkBoxReportAllErrorsPerMail;
		private System.Windows.Forms.GroupBox groupBoxEmail;
		private System.Windows.Forms.TextBox txtBoxSmtpServer;
		private System.Windows.Forms.TextBox txtBoxEmail;
		private System.Resources.ResourceManager rm;

		private string strErrorSmtpNeeded;
		private string strErrorEmailFormat;
		private string strAllOk;
		private string strErrorPortNoNumber;
		private string strErrorPortInvalidNumber;
		private string strErrorPortZero;
		private string strErrorChannelConflict;
		private string strinstalldir;
		private string strErrorXmlMessage;
		private string strErrorVirtualPath;
		private string strErrorVirtualPathsw;
		
		/// <summary>
		/// Registry subkey under HKLM\Software that every read and write in this form uses; set
		/// once in the constructor.
		/// </summary>
		private string strRegBranch;
			
			

		
		/// <summary>
		/// Service name handed to ServiceInstaller.StopService and StartService after
		/// postgresql.conf is rewritten.
		/// </summary>
		private string strServicename="groupchatdb";
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblVersion;
		/// <summary>
		/// Update interval as read at load ("no", "daily", "weekly", "monthly", or null when the
		/// value is missing); setRegStatus compares the chosen interval with it to decide whether
		/// to reset intRemainingTimerVal.
		/// </summary>
		private string strupdatebutton="no";
		private string strErrorPortBusy="";
		private System.Windows.Forms.Label lblAdminPort;
		private System.Windows.Forms.TextBox txtAdminPort;
		private System.Windows.Forms.Label lblWebControlPort;
		private System.Windows.Forms.TextBox txtWebControlPort;
		private System.Windows.Forms.Label lblDBServer;
		private System.Windows.Forms.Label lblChatPort;
		private System.Windows.Forms.TextBox txtChatPort;
		private System.Windows.Forms.GroupBox gbDatabase;
		private System.Windows.Forms.LinkLabel llOpenWebControl;
		private System.Windows.Forms.TextBox textBoxDBPort;
		/// <summary>
		/// Together with the MinorNumber from the install folder's XML these make the version
		/// label; with MinorNumber 7 it reads "GroupChat 2009.0.7".
		/// </summary>
		private string strMajorVersionNumber = "0";
		private string strMarketingVersion = "2009";
		private string strLocalXmlName = "GroupChat.xml";
		/// <summary>
		/// Full path of postgresql.conf, set while reading it at load and reused as the write
		/// target when the database port changes.
		/// </summary>
		private string strPGConfig = "";
		/// <summary>
		/// Lines of postgresql.conf in file order as read at load; DatabasePortCommitTasks rebuilds
		/// the file from this list.
		/// </summary>
		private System.Collections.ArrayList objPGConfAL = new System.Collections.ArrayList();
		/// <summary>
		/// Port text from the config's "port =" line, empty when the file or the line is missing;
		/// after a successful write it holds the new port.
		/// </summary>
		private string DBPort = "";
		private bool DBPortChanged = false;
		/// <summary>
		/// Language code from the registry; "de" and "en" select a culture in Load, anything else
		/// keeps the thread's culture.
		/// </summary>
		private string LangKey="";

		/// <summary>
		/// Stored values of strjabberport, strtcpport and CassiniPort, refilled by getRegInfo at
		/// each Apply.
		/// </summary>
		Hashtable hshServiceSettings = new Hashtable();

		
		public GroupChatConfig ()
		{
			InitializeComponent();
			XMLConfig objXMLConfig=new XMLConfig();
			string tempstrRegBranch=objXMLConfig.getRegBranch();
			// An empty branch name from XMLConfig falls back to "GroupChat_Server".
			strRegBranch=(tempstrRegBranch==""?"GroupChat_Server":tempstrRegBranch);

			// The relative path is resolved against the working directory, which is the same
			// lookup Process.Start uses in llOpenWebControl_LinkClicked.
			if (System.IO.File.Exists("GCWebControlOpener.exe") == false)
			{
				llOpenWebControl.Visible = false;
			}
		}

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer-built layout; besides sizes and texts it wires the handlers for Load, both
		/// buttons, both checkboxes, the database port box, the link and the tab control's Enter.
		/// The German texts set here are replaced by resource strings in GroupChatConfig_Load.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupChatConfig));
            this.txtAdminPort = new System.Windows.Forms.TextBox();
            this.lblAdminPort = new System.Windows.Forms.Label();
            this.lblUpdateUrl = new System.Windows.Forms.Label();
            this.lblUpdateInterval = new System.Windows.Forms.Label();
            this.txtBoxUpdateUrl = new System.Windows.Forms.TextBox();
            this.groupUpdate = new System.Windows.Forms.GroupBox();
            this.checkBoxautoUpdate = new System.Windows.Forms.CheckBox();
            this.radioweekly = new System.Windows.Forms.RadioButton();
            this.radiomonthly = new System.Windows.Forms.RadioButton();
            this.radiodaily = new System.Windows.Forms.RadioButton();
            this.groupConnection = new System.Windows.Forms.GroupBox();
            this.llOpenWebControl = new System.Windows.Forms.LinkLabel();
            this.lblChatPort = new System.Windows.Forms.Label();
            this.txtChatPort = new System.Windows.Forms.TextBox();
            this.lblWebControlPort = new System.Windows.Forms.Label();
            this.txtWebControlPort = new System.Windows.Forms.TextBox();
            this.lblDBServer = new System.Windows.Forms.Label();
            this.textBoxDBPort = new System.Windows.Forms.TextBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabService = new System.Windows.Forms.TabPage();
            this.gbDatabase = new System.Windows.Forms.GroupBox();
            this.tabUpdate = new System.Windows.Forms.TabPage();
            this.tabEmail = new System.Windows.Forms.TabPage();
            this.groupBoxEmail = new System.Windows.Forms.GroupBox();
            this.txtBoxEmail = new System.Windows.Forms.TextBox();
            this.txtBoxSmtpServer = new System.Windows.Forms.TextBox();
            this.checkBoxReportAllErrorsPerMail = new System.Windows.Forms.CheckBox();
            this.lblSmtpServer = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.richTextBoxMessages = new System.Windows.Forms.RichTextBox();
            this.lblMessages = new System.Windows.Forms.Label();
            this.groupUpdate.SuspendLayout();
            this.groupConnection.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabService.SuspendLayout();
            this.gbDatabase.SuspendLayout();
            this.tabUpdate.SuspendLayout();
            this.tabEmail.SuspendLayout();
            this.groupBoxEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtAdminPort
            // 
            this.txtAdminPort.Location = new System.Drawing.Point(24, 40);
            this.txtAdminPort.Name = "txtAdminPort";
            this.txtAdminPort.Size = new System.Drawing.Size(100, 20);
            this.txtAdminPort.TabIndex = 5;
            // 
            // lblAdminPort
            // 
            this.lblAdminPort.Location = new System.Drawing.Point(24, 24);
            this.lblAdminPort.Name = "lblAdminPort";
            this.lblAdminPort.Size = new System.Drawing.Size(200, 16);
            this.lblAdminPort.TabIndex = 6;
            this.lblAdminPort.Text = "Admin-Server-Port:";
            // 
            // lblUpdateUrl
            // 
            this.lblUpdateUrl.Location = new System.Drawing.Point(16, 56);
            this.lblUpdateUrl.Name = "lblUpdateUrl";
            this.lblUpdateUrl.Size = new System.Drawing.Size(168, 16);
            this.lblUpdateUrl.TabIndex = 8;
            this.lblUpdateUrl.Text = "Update URL:";
            // 
            // lblUpdateInterval
            // 
            this.lblUpdateInterval.Location = new System.Drawing.Point(16, 104);
            this.lblUpdateInterval.Name = "lblUpdateInterval";
            this.lblUpdateInterval.Size = new System.Drawing.Size(96, 16);
            this.lblUpdateInterval.TabIndex = 9;
            this.lblUpdateInterval.Text = "Update Intervall:";
            // 
            // txtBoxUpdateUrl
            // 
            this.txtBoxUpdateUrl.Location = new System.Drawing.Point(16, 72);
            this.txtBoxUpdateUrl.Name = "txtBoxUpdateUrl";
            this.txtBoxUpdateUrl.Size = new System.Drawing.Size(304, 20);
            this.txtBoxUpdateUrl.TabIndex = 10;
            // 
            // groupUpdate
            // 
            this.groupUpdate.Controls.Add(this.checkBoxautoUpdate);
            this.groupUpdate.Controls.Add(this.radioweekly);
            this.groupUpdate.Controls.Add(this.radiomonthly);
            this.groupUpdate.Controls.Add(this.radiodaily);
            this.groupUpdate.Controls.Add(this.lblUpdateUrl);
            this.groupUpdate.Controls.Add(this.txtBoxUpdateUrl);
            this.groupUpdate.Controls.Add(this.lblUpdateInterval);
            this.groupUpdate.Location = new System.Drawing.Point(8, 8);
            this.groupUpdate.Name = "groupUpdate";
            this.groupUpdate.Size = new System.Drawing.Size(336, 272);
            this.groupUpdate.TabIndex = 12;
            this.groupUpdate.TabStop = false;
            this.groupUpdate.Text = "Updatekonfiguration";
            // 
            // checkBoxautoUpdate
            // 
            this.checkBoxautoUpdate.Location = new System.Drawing.Point(16, 24);
            this.checkBoxautoUpdate.Name = "checkBoxautoUpdate";
            this.checkBoxautoUpdate.Size = new System.Drawing.Size(144, 24);
            this.checkBoxautoUpdate.TabIndex = 14;
            this.checkBoxautoUpdate.Text = "automatische Updates";
            this.checkBoxautoUpdate.CheckedChanged += new System.EventHandler(this.checkBoxautoUpdate_CheckedChanged);
            // 
            // radioweekly
            // 
            this.radioweekly.Location = new System.Drawing.Point(16, 152);
            this.radioweekly.Name = "radioweekly";
            this.radioweekly.Size = new System.Drawing.Size(104, 24);
            this.radioweekly.TabIndex = 13;
            this.radioweekly.Text = "wöchentlich";
            // 
            // radiomonthly
            // 
            this.radiomonthly.Location = new System.Drawing.Point(16, 176);
            this.radiomonthly.Name = "radiomonthy";
            this.radiomonthly.Size = new System.Drawing.Size(104, 24);
            this.radiomonthly.TabIndex = 12;
            this.radiomonthly.Text = "monatlich";
            // 
            // radiodaily
            // 
            this.radiodaily.Location = new System.Drawing.Point(16, 128);
            this.radiodaily.Name = "radiodaily";
            this.radiodaily.Size = new System.Drawing.Size(104, 24);
            this.radiodaily.TabIndex = 11;
            this.radiodaily.Text = "täglich";
            // 
            // groupConnection
            // 
            this.groupConnection.Controls.Add(this.llOpenWebControl);
            this.groupConnection.Controls.Add(this.lblChatPort);
            this.groupConnection.Controls.Add(this.txtChatPort);
            this.groupConnection.Controls.Add(this.lblAdminPort);
            this.groupConnection.Controls.Add(this.txtAdminPort);
            this.groupConnection.Controls.Add(this.lblWebControlPort);
            this.groupConnection.Controls.Add(this.txtWebControlPort);
            this.groupConnection.Location = new System.Drawing.Point(8, 8);
            this.groupConnection.Name = "groupConnection";
            this.groupConnection.Size = new System.Drawing.Size(336, 168);
            this.groupConnection.TabIndex = 13;
            this.groupConnection.TabStop = false;
            this.groupConnection.Text = "Verbindungskonfiguration ";
            // 
            // llOpenWebControl
            // 
            this.llOpenWebControl.Location = new System.Drawing.Point(128, 140);
            this.llOpenWebControl.Name = "llOpenWebControl";
            this.llOpenWebControl.Size = new System.Drawing.Size(200, 16);
            this.llOpenWebControl.TabIndex = 20;
            this.llOpenWebControl.TabStop = true;
            this.llOpenWebControl.Text = "Open GCWebControl in browser";
            this.llOpenWebControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llOpenWebControl_LinkClicked);
            // 
            // lblChatPort
            // 
            this.lblChatPort.Location = new System.Drawing.Point(24, 72);
            this.lblChatPort.Name = "lblChatPort";
            this.lblChatPort.Size = new System.Drawing.Size(200, 16);
            this.lblChatPort.TabIndex = 19;
            this.lblChatPort.Text = "Chat-Server-Port:";
            // 
            // txtChatPort
            // 
            this.txtChatPort.Location = new System.Drawing.Point(24, 88);
            this.txtChatPort.Name = "txtChatPort";
            this.txtChatPort.Size = new System.Drawing.Size(100, 20);
            this.txtChatPort.TabIndex = 18;
            // 
            // lblWebControlPort
            // 
            this.lblWebControlPort.Location = new System.Drawing.Point(24, 120);
            this.lblWebControlPort.Name = "lblWebControlPort";
            this.lblWebControlPort.Size = new System.Drawing.Size(200, 16);
            this.lblWebControlPort.TabIndex = 17;
            this.lblWebControlPort.Text = "Web-Control-Port:";
            // 
            // txtWebControlPort
            // 
            this.txtWebControlPort.Location = new System.Drawing.Point(24, 136);
            this.txtWebControlPort.Name = "txtWebControlPort";
            this.txtWebControlPort.Size = new System.Drawing.Size(100, 20);
            this.txtWebControlPort.TabIndex = 16;
            // 
            // lblDBServer
            // 
            this.lblDBServer.Location = new System.Drawing.Point(24, 24);
            this.lblDBServer.Name = "lblDBServer";
            this.lblDBServer.Size = new System.Drawing.Size(200, 16);
            this.lblDBServer.TabIndex = 9;
            this.lblDBServer.Text = "DB-Server-Port:";
            // 
            // textBoxDBPort
            // 
            this.textBoxDBPort.Location = new System.Drawing.Point(24, 40);
            this.textBoxDBPort.Name = "textBoxDBPort";
            this.textBoxDBPort.Size = new System.Drawing.Size(100, 20);
            this.textBoxDBPort.TabIndex = 8;
            this.textBoxDBPort.TextChanged += new System.EventHandler(this.textBoxDBPort_TextChanged);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(112, 264);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(224, 16);
            this.lblVersion.TabIndex = 7;
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(80, 432);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 14;
            this.btnOk.Text = "&Übernehmen";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(184, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Abbre&chen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabService);
            this.tabControl1.Controls.Add(this.tabUpdate);
            this.tabControl1.Controls.Add(this.tabEmail);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(360, 312);
            this.tabControl1.TabIndex = 7;
            this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
            // 
            // tabService
            // 
            this.tabService.Controls.Add(this.gbDatabase);
            this.tabService.Controls.Add(this.groupConnection);
            this.tabService.Controls.Add(this.lblVersion);
            this.tabService.Location = new System.Drawing.Point(4, 22);
            this.tabService.Name = "tabService";
            this.tabService.Size = new System.Drawing.Size(352, 286);
            this.tabService.TabIndex = 1;
            this.tabService.Text = "Verbindungs Konfiguration";
            // 
            // gbDatabase
            // 
            this.gbDatabase.Controls.Add(this.textBoxDBPort);
            this.gbDatabase.Controls.Add(this.lblDBServer);
            this.gbDatabase.Location = new System.Drawing.Point(8, 184);
            this.gbDatabase.Name = "gbDatabase";
            this.gbDatabase.Size = new System.Drawing.Size(336, 72);
            this.gbDatabase.TabIndex = 14;
            this.gbDatabase.TabStop = false;
            this.gbDatabase.Text = "Datenbank-Konfiguration";
            // 
            // tabUpdate
            // 
            this.tabUpdate.Controls.Add(this.groupUpdate);
            this.tabUpdate.Location = new System.Drawing.Point(4, 22);
            this.tabUpdate.Name = "tabUpdate";
            this.tabUpdate.Size = new System.Drawing.Size(352, 286);
            this.tabUpdate.TabIndex = 2;
            this.tabUpdate.Text = "Update Konfiguration";
            // 
            // tabEmail
            // 
            this.tabEmail.Controls.Add(this.groupBoxEmail);
            this.tabEmail.Location = new System.Drawing.Point(4, 22);
            this.tabEmail.Name = "tabEmail";
            this.tabEmail.Size = new System.Drawing.Size(352, 286);
            this.tabEmail.TabIndex = 0;
            this.tabEmail.Text = "E-Mail Konfiguration";
            // 
            // groupBoxEmail
            // 
            this.groupBoxEmail.Controls.Add(this.txtBoxEmail);
            this.groupBoxEmail.Controls.Add(this.txtBoxSmtpServer);
            this.groupBoxEmail.Controls.Add(this.checkBoxReportAllErrorsPerMail);
            this.groupBoxEmail.Controls.Add(this.lblSmtpServer);
            this.groupBoxEmail.Controls.Add(this.lblEmail);
            this.groupBoxEmail.Location = new System.Drawing.Point(8, 8);
            this.groupBoxEmail.Name = "groupBoxEmail";
            this.groupBoxEmail.Size = new System.Drawing.Size(336, 272);
            this.groupBoxEmail.TabIndex = 4;
            this.groupBoxEmail.TabStop = false;
            this.groupBoxEmail.Text = "E-Mail Konfiguration";
            // 
            // txtBoxEmail
            // 
            this.txtBoxEmail.Location = new System.Drawing.Point(16, 152);
            this.txtBoxEmail.Name = "txtBoxEmail";
            this.txtBoxEmail.Size = new System.Drawing.Size(304, 20);
            this.txtBoxEmail.TabIndex = 5;
            // 
            // txtBoxSmtpServer
            // 
            this.txtBoxSmtpServer.Location = new System.Drawing.Point(16, 72);
            this.txtBoxSmtpServer.Name = "txtBoxSmtpServer";
            this.txtBoxSmtpServer.Size = new System.Drawing.Size(304, 20);
            this.txtBoxSmtpServer.TabIndex = 4;
            // 
            // checkBoxReportAllErrorsPerMail
            // 
            this.checkBoxReportAllErrorsPerMail.Location = new System.Drawing.Point(16, 24);
            this.checkBoxReportAllErrorsPerMail.Name = "checkBoxReportAllErrorsPerMail";
            this.checkBoxReportAllErrorsPerMail.Size = new System.Drawing.Size(280, 24);
            this.checkBoxReportAllErrorsPerMail.TabIndex = 3;
            this.checkBoxReportAllErrorsPerMail.Text = "Alle Fehlermeldungen per Email senden";
            this.checkBoxReportAllErrorsPerMail.CheckedChanged += new System.EventHandler(this.checkBoxReportAllErrorsPerMail_CheckedChanged);
            // 
            // lblSmtpServer
            // 
            this.lblSmtpServer.Location = new System.Drawing.Point(16, 56);
            this.lblSmtpServer.Name = "lblSmtpServer";
            this.lblSmtpServer.Size = new System.Drawing.Size(100, 16);
            this.lblSmtpServer.TabIndex = 1;
            this.lblSmtpServer.Text = "Smtp Server:";
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(16, 128);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(100, 23);
            this.lblEmail.TabIndex = 2;
            this.lblEmail.Text = "E-Mail Adresse:";
            // 
            // richTextBoxMessages
            // 
            this.richTextBoxMessages.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxMessages.ForeColor = System.Drawing.Color.Red;
            this.richTextBoxMessages.Location = new System.Drawing.Point(8, 344);
            this.richTextBoxMessages.Name = "richTextBoxMessages";
            this.richTextBoxMessages.ReadOnly = true;
            this.richTextBoxMessages.Size = new System.Drawing.Size(344, 72);
            this.richTextBoxMessages.TabIndex = 16;
            this.richTextBoxMessages.Text = "";
            // 
            // lblMessages
            // 
            this.lblMessages.Location = new System.Drawing.Point(8, 320);
            this.lblMessages.Name = "lblMessages";
            this.lblMessages.Size = new System.Drawing.Size(64, 16);
            this.lblMessages.TabIndex = 17;
            this.lblMessages.Text = "Meldungen: ";
            // 
            // GroupChatConfig
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(360, 462);
            this.Controls.Add(this.lblMessages);
            this.Controls.Add(this.richTextBoxMessages);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(368, 496);
            this.MinimumSize = new System.Drawing.Size(368, 496);
            this.Name = "GroupChatConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GroupChat Konfiguration";
            this.Load += new System.EventHandler(this.GroupChatConfig_Load);
            this.groupUpdate.ResumeLayout(false);
            this.groupUpdate.PerformLayout();
            this.groupConnection.ResumeLayout(false);
            this.groupConnection.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabService.ResumeLayout(false);
            this.gbDatabase.ResumeLayout(false);
            this.gbDatabase.PerformLayout();
            this.tabUpdate.ResumeLayout(false);
            this.tabEmail.ResumeLayout(false);
            this.groupBoxEmail.ResumeLayout(false);
            this.groupBoxEmail.PerformLayout();
            this.ResumeLayout(false);

		}


		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the form's message loop on this STA thread until the form closes or Cancel
			// calls Environment.Exit.
			Application.Run(new GroupChatConfig());
		}

		/// <summary>
		/// Also raised when getRegStatus sets Checked during load, but only when the value actually
		/// changes.
		/// </summary>
		private void checkBoxautoUpdate_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking falls back to monthly, so re-enabling starts from that interval.
			if (checkBoxautoUpdate.Checked==false)
			{
				radiomonthly.Checked=true;
			}
			setControlStatus();
		}

		private void GroupChatConfig_Load(object sender, System.EventArgs e)
		{
			// getRegStatus must come first: it sets LangKey, read for the culture below, and
			// strinstalldir, read for the version label.
			getRegStatus();

			setControlStatus();
			
			CultureInfo ci = null;

			
			// The culture must be set before the ResourceManager lookups below so they return
			// strings for that language. Any other LangKey keeps the current thread culture.
			if(LangKey=="de")
			{
				ci = new CultureInfo("de-de");
				Thread.CurrentThread.CurrentCulture = ci;
				Thread.CurrentThread.CurrentUICulture = ci;
			
			}
			else if(LangKey=="en")
			{
				ci = new CultureInfo("en-us");
				Thread.CurrentThread.CurrentCulture = ci;
				Thread.CurrentThread.CurrentUICulture = ci;
			
			}
			
			// The base name, space included, must match the embedded resources' name; otherwise
			// GetString throws MissingManifestResourceException.
			rm=new ResourceManager("de.obtatra.groupchat.GroupChat Config", Assembly.GetExecutingAssembly());
			this.Text=rm.GetString("Title");
			strErrorSmtpNeeded=rm.GetString("strErrorSmtpNeeded");
			strErrorEmailFormat=rm.GetString("strErrorEmailFormat");
			strAllOk=rm.GetString("strAllOk");
			strErrorPortNoNumber=rm.GetString("strErrorPortNoNumber");
			strErrorPortInvalidNumber=rm.GetString("strErrorPortInvalidNumber");
			strErrorPortZero=rm.GetString("strErrorPortZero");
			strErrorChannelConflict=rm.GetString("strErrorChannelConflict");
			strErrorXmlMessage=rm.GetString("strErrorXmlMessage");
			strErrorVirtualPath=rm.GetString("strErrorVirtualPath");
			strErrorVirtualPathsw=rm.GetString("strErrorVirtualPathsw");
			strErrorPortBusy=rm.GetString("strErrorPortBusy");

			lblVersion.Text="GroupChat "+strMarketingVersion+"."+strMajorVersionNumber+"."+Convert.ToString(getMinorVersionNumber(strinstalldir,strLocalXmlName));
			
			this.lblAdminPort.Text = rm.GetString("lblAdminPort");
			this.lblChatPort.Text = rm.GetString("lblChatPort");
			this.lblDBServer.Text = rm.GetString("lblDBServer");
			this.lblWebControlPort.Text = rm.GetString("lblWebControlPort");
			this.lblMessages.Text=rm.GetString("lblMessages");
			this.lblUpdateUrl.Text=rm.GetString("lblUpdateUrl");
			this.lblUpdateInterval.Text=rm.GetString("lblUpdateInterval");
			this.lblMessages.Text=rm.GetString("lblMessages");
			this.lblSmtpServer.Text=rm.GetString("lblSmtpServer");
			this.lblEmail.Text=rm.GetString("lblEmail");
			this.btnOk.Text=rm.GetString("btnOk");
			this.btnCancel.Text=rm.GetString("btnCancel");
			this.checkBoxautoUpdate.Text=rm.GetString("checkBoxautoUpdate");
			this.checkBoxReportAllErrorsPerMail.Text=rm.GetString("checkBoxReportAllErrorsPerMail");
			this.radiodaily.Text=rm.GetString("radiodaily");
			this.radioweekly.Text=rm.GetString("radioweekly");
			// The resource key is spelled "radiomonthy", like the control's designer Name, not
			// like the field.
			this.radiomonthly.Text=rm.GetString("radiomonthy");
			this.tabService.Text=rm.GetString("tabService");
			this.tabUpdate.Text=rm.GetString("tabUpdate");
			this.tabEmail.Text=rm.GetString("tabEmail");
			this.groupConnection.Text=rm.GetString("groupConnection");
			this.groupUpdate.Text=rm.GetString("groupUpdate");
			this.groupBoxEmail.Text=rm.GetString("groupBoxEmail");
		}

		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Environment.Exit ends the whole process at once with code 0; nothing on the form is
			// saved, and the button does the same after Apply has changed its text.
			System.Environment.Exit(0);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			
			
			// The database port is committed first. If it fails, the registry is left alone and no
			// service is restarted.
			if(DatabasePortCommitTasks())
			{

				// Cleared only once the database step has passed, so its error text stays visible
				// when it fails; load-time messages such as a missing config file are wiped here.
				richTextBoxMessages.Text="";
				
				if(setRegStatus())
				{
					// Stop must finish before start, because startservice waits at most 10 seconds
					// for the Stopped state.
					stopservice();
					startservice();
				
					richTextBoxMessages.Text=strAllOk;
					// Apply stays disabled until the tab control is entered again; see
					// tabControl1_Enter.
					btnOk.Enabled=false;
					btnCancel.Text=rm.GetString("btnCancel_2");
				}
			}
			Cursor.Current=Cursors.Default;

		}

		private void btnCommit_Click(object sender, System.EventArgs e)
		{
			if(setRegStatus())
			{
				stopservice();
				startservice();
			}
		}
		/// <summary>
		/// Uses ReadOnly rather than Enabled, so the SMTP server and address stay visible while
		/// mailing is off; setRegStatus ignores both fields in that case.
		/// </summary>
		private void checkBoxReportAllErrorsPerMail_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBoxReportAllErrorsPerMail.Checked==false)
			{
				txtBoxSmtpServer.ReadOnly=true;
				txtBoxEmail.ReadOnly=true;
			}
			if(checkBoxReportAllErrorsPerMail.Checked==true)
			{
				txtBoxSmtpServer.ReadOnly=false;
				txtBoxEmail.ReadOnly=false;
			}
		}

		/// <summary>
		/// Enter fires when focus moves into the tab control or a control on its pages from outside
		/// it, for example by clicking a port box after Apply.
		/// </summary>
		private void tabControl1_Enter(object sender, System.EventArgs e)
		{
			btnOk.Enabled=true;
		}

		#region Function
		/// <summary>
		/// Starts WebControl before Server. Each service is started only if it reaches Stopped
		/// within the timeout; otherwise the timeout exception is swallowed and Start is skipped.
		/// </summary>
		private void startservice()
		{
			
			ServiceController myServiceController = new ServiceController();
					
			// Both controllers address the local machine by its computer name.
			myServiceController.MachineName = SystemInformation.ComputerName;
			myServiceController.ServiceName = "GroupChat Server";
					
			ServiceController myServiceController2 = new ServiceController();
					
			
			myServiceController2.MachineName = SystemInformation.ComputerName;
			myServiceController2.ServiceName = "GroupChat WebControl";


			// Ten seconds, used only for the wait on the Stopped state before each Start.
			System.TimeSpan serviceTimeout=new System.TimeSpan(0,0,10);
					
			try
			{
				// Each service has its own try, so a failure to start WebControl does not keep
				// Server from being started.
				myServiceController2.WaitForStatus(ServiceControllerStatus.Stopped,serviceTimeout);
				myServiceController2.Start();
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
					

			try
			{
				myServiceController.WaitForStatus(ServiceControllerStatus.Stopped,serviceTimeout);
				myServiceController.Start();
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}		
					
					

		}

		/// <summary>
		/// Stops WebControl first, then Server, each time waiting without a limit. Both calls share
		/// one try, so if stopping WebControl throws, Server is not stopped.
		/// </summary>
		private void stopservice()
		{

			ServiceController myServiceController = new ServiceController();
					
			myServiceController.MachineName = SystemInformation.ComputerName;
			myServiceController.ServiceName = "GroupChat Server";


			ServiceController myServiceController2 = new ServiceController();
					
			
			myServiceController2.MachineName = SystemInformation.ComputerName;
			myServiceController2.ServiceName = "GroupChat WebControl";
					
		    try 
			{
						
				myServiceController2.Stop();
				// WaitForStatus without a timeout blocks the UI thread until the service reports
				// Stopped.
				myServiceController2.WaitForStatus(ServiceControllerStatus.Stopped);
						

				myServiceController.Stop();
				myServiceController.WaitForStatus(ServiceControllerStatus.Stopped);
						
						
			}
			catch (Exception ex)
			{
				ex.Message.ToString();
			}
		}

		/// <summary>
		/// Checks and stores the admin, web-control and chat ports, the update schedule and the
		/// mail settings under HKLM\Software\&lt;strRegBranch&gt;. Returns false at the first
		/// failed check, with the reason appended to richTextBoxMessages. Values already written by
		/// then stay written.
		/// </summary>
		private bool setRegStatus()
		{

			// Declared outside the try so finally can close whichever keys were opened, on every
			// return path.
			RegistryKey keySoftware=null;
			RegistryKey keyBranch=null;
			
		
			try
			{
				// Reloads hshServiceSettings from the registry so the comparisons below use the
				// stored values, not the values from when the form was opened.
				getRegInfo();
			}
			catch
			{

			}
			try 
			{
				// Opening HKLM\Software for writing throws without sufficient rights; the outer
				// catch then returns false without adding a message.
				keySoftware=Registry.LocalMachine.OpenSubKey("Software", true);
				
				
				if(keySoftware==null)
				{
					return false;
				}
				
				// CreateSubKey opens the branch when it exists and creates it otherwise.
				keyBranch=keySoftware.CreateSubKey(strRegBranch);

				if(keyBranch==null)
				{
					return false;
				}
				

				

				// Reset before each port; the value only matters inside the changed-port branch,
				// where the conversion overwrites it.
				int tempport=65535;
				
				string tcpport=txtAdminPort.Text;
							

				// An unchanged port is written back without any checks. The running service holds
				// its own port, so PortIsFree would report it as busy. A missing registry entry
				// makes ToString throw here, and the outer catch turns that into false.
				if(tcpport!=hshServiceSettings["strtcpport"].ToString())
				{
					try
					{
						tempport=Convert.ToInt32(tcpport);
					}
					catch
					{
						richTextBoxMessages.Text += strErrorPortNoNumber.Replace("#PORT#", "Admin");
						return false;
					}
					
					// The accepted range is 1 to 65534. For example, "65535" and "0" are rejected,
					// and "abc" fails the conversion above.
					if(tempport>=65535)
					{

						richTextBoxMessages.Text += strErrorPortInvalidNumber.Replace("#PORT#", "Admin");
						return false;
					}
					
					if(tempport<=0)
					{
						richTextBoxMessages.Text += strErrorPortZero.Replace("#PORT#", "TCP");
						return false;
					}

					if(PortIsFree(tempport)==false)
					{
						richTextBoxMessages.Text += strErrorPortBusy.Replace("#PORT#", tempport.ToString());
						return false;

					}

				}
				
				// Written whether or not the port changed, as the text from the box rather than
				// the converted number.
				keyBranch.SetValue("strtcpport",tcpport);

				// The remoting channel is always stored as tcp.
				keyBranch.SetValue("strremotingchannelbutton","tcp");


				tempport=65535;
				string cassiniport=txtWebControlPort.Text;

				// Same four checks as the admin port, with "WebControl" in the messages.
				if(cassiniport!=hshServiceSettings["CassiniPort"].ToString())
				{

					try
					{
						tempport=Convert.ToInt32(cassiniport);
					}
					catch
					{
						richTextBoxMessages.Text += strErrorPortNoNumber.Replace("#PORT#", "WebControl");
						return false;
					}

					if(tempport>=65535)
					{

						richTextBoxMessages.Text += strErrorPortInvalidNumber.Replace("#PORT#", "WebControl");
						return false;
					}

					if(tempport<=0)
					{
						richTextBoxMessages.Text += strErrorPortZero.Replace("#PORT#", "TCP");
						return false;
					}

					
					if(PortIsFree(tempport)==false)
					{
						richTextBoxMessages.Text += strErrorPortBusy.Replace("#PORT#", tempport.ToString());
						return false;
					}

				}

				keyBranch.SetValue("CassiniPort",cassiniport);
				
				tempport=65535;
				string chatport=txtChatPort.Text;

				// Same checks again for the chat port, named "Chat" in the messages.
				if(chatport!=hshServiceSettings["strjabberport"].ToString())
				{

					try
					{
						tempport=Convert.ToInt32(chatport);
					}
					catch
					{
						richTextBoxMessages.Text += strErrorPortNoNumber.Replace("#PORT#", "Chat");
						return false;
					}
			
					if(tempport>=65535)
					{
						richTextBoxMessages.Text += strErrorPortInvalidNumber.Replace("#PORT#", "Chat");
						return false;
					}
			
					if(tempport<=0)
					{
						richTextBoxMessages.Text += strErrorPortZero.Replace("#PORT#", "TCP");
						return false;
					}

					
					if(PortIsFree(tempport)==false)
					{
						richTextBoxMessages.Text += strErrorPortBusy.Replace("#PORT#", tempport.ToString());
						return false;
					}
				}

				// Runs after the admin and web-control ports have already been written, so a
				// conflict leaves those values in the registry.
				if(hasChannelConflicts(richTextBoxMessages,strErrorChannelConflict))
				{
					return false;
				}

				keyBranch.SetValue("strjabberport",chatport);


				string virtualPath="/GCWebControl";

				if(virtualPath.Length==0)
				{
					richTextBoxMessages.Text +=strErrorVirtualPath;
					return false;
				}

				if(virtualPath.Length==0)
				{
					richTextBoxMessages.Text +=strErrorVirtualPath;
					return false;
				}
		
				if(virtualPath.StartsWith("/")==false)
				{
					richTextBoxMessages.Text += strErrorVirtualPathsw;
					return false;
				}

				// The stored path is always "/GCWebControl".
				keyBranch.SetValue("strVirtualPath",virtualPath);

		
								
				// With automatic updates off, the interval becomes "no" and the timer "0", and the
				// stored update URL keeps its old value.
				if(checkBoxautoUpdate.Checked==false)
				{
					keyBranch.SetValue("strupdatebutton","no");
					keyBranch.SetValue("intRemainingTimerVal","0");
				}

				if(checkBoxautoUpdate.Checked==true)
				{
					
					if(radiodaily.Checked==true)
					{
						keyBranch.SetValue("strupdatebutton","daily");

						// The remaining timer is reset only when the interval differs from the one
						// read at load, so an unchanged interval keeps its countdown.
						if(strupdatebutton!="daily")
						{
							keyBranch.SetValue("intRemainingTimerVal","0");
						}
					}
					else if(radioweekly.Checked==true)
					{
						keyBranch.SetValue("strupdatebutton","weekly");

						if(strupdatebutton!="weekly")
						{
							keyBranch.SetValue("intRemainingTimerVal","0");
						}

					
					}
					else if(radiomonthly.Checked==true)
					{
						keyBranch.SetValue("strupdatebutton","monthly");

						if(strupdatebutton!="monthly")
						{
							keyBranch.SetValue("intRemainingTimerVal","0");
						}
					
					}
					
					// The URL is stored with exactly one trailing slash, for example "srv/upd"
					// becomes "srv/upd/". It is written only while automatic updates are on.
					if(txtBoxUpdateUrl.Text.Trim().EndsWith("/"))
					{
						keyBranch.SetValue("strupdateurl",txtBoxUpdateUrl.Text.Trim());
					}
					else
					{
						keyBranch.SetValue("strupdateurl",txtBoxUpdateUrl.Text.Trim()+"/");
					}
					

				}

				// Stored as the text "yes" or "no"; with mailing off, SMTPServer and AdminEMail
				// keep their stored values.
				if(checkBoxReportAllErrorsPerMail.Checked==false)
				{
					keyBranch.SetValue("MailAllErrors","no");
				}
				if(checkBoxReportAllErrorsPerMail.Checked==true)
				{
					keyBranch.SetValue("MailAllErrors","yes");

					// The SMTP check uses the trimmed text, but the untrimmed text is stored.
					if(txtBoxSmtpServer.Text.Trim()!="")
					{
						keyBranch.SetValue("SMTPServer",txtBoxSmtpServer.Text);
					}
					else
					{
						richTextBoxMessages.Text+=strErrorSmtpNeeded;
						return false;
					}

					Regex EmailCheck = new Regex( @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$" );
					// The check runs on the untrimmed text, so a leading or trailing space makes
					// the match fail.
					string email=txtBoxEmail.Text;
					if(EmailCheck.Match(email).Success)
					{
						keyBranch.SetValue("AdminEMail",email);
					}
					else
					{
						richTextBoxMessages.Text+=strErrorEmailFormat;
						return false;
					}


			
				}


			}
			catch (Exception)
			{
				// Any exception in the block, including a missing entry in hshServiceSettings,
				// ends here with false and no added message.
				return false;
			}
			finally
			{
				if(keySoftware!=null) keySoftware.Close();
				if(keyBranch!=null) keyBranch.Close();
				
			}
			// Reached only after every value above has been written.
			return true;
		}

		/// <summary>
		/// Enables or disables the interval buttons, their label and the URL box and label
		/// together, following the auto-update checkbox; their values are kept.
		/// </summary>
		private void setControlStatus()
		{

			if(checkBoxautoUpdate.Checked==false)
			{
				radiodaily.Enabled=false;
				radiomonthly.Enabled=false;
				radioweekly.Enabled=false;
				lblUpdateInterval.Enabled=false;
				lblUpdateUrl.Enabled=false;
				txtBoxUpdateUrl.Enabled=false;
			}

			if(checkBoxautoUpdate.Checked==true)
			{
			
				radiodaily.Enabled=true;
				radiomonthly.Enabled=true;
				radioweekly.Enabled=true;
				lblUpdateInterval.Enabled=true;
				lblUpdateUrl.Enabled=true;
				txtBoxUpdateUrl.Enabled=true;
			}
		}

		/// <summary>
		/// Fills the form from the registry and the database config. If the branch is missing, a
		/// message box is shown, the fields stay empty, and the database port is not read.
		/// </summary>
		private void getRegStatus()
		{
			
			
			string tcpport="";
			string jabberport="";
			string updateurl="";
			
			string remoting="";
			string email="";
			string smtpserver="";
			string allerror="no";
			string cassiniport="";
			
			
					
			try 
			{
				// If the branch is missing, OpenSubKey returns null and the first GetValue throws
				// NullReferenceException, which the catch shows in a message box.
				RegistryKey keySoftware=Registry.LocalMachine.OpenSubKey("Software");
				RegistryKey keyBranch=keySoftware.OpenSubKey(strRegBranch);
				
				

				
				// GetValue returns null for a missing name; the cast keeps null, and assigning
				// null to a text box later leaves it empty.
				tcpport=(string)keyBranch.GetValue("strtcpport");
				string dbconstring=(string)keyBranch.GetValue("strjabberdbconstring");
				jabberport=(string)keyBranch.GetValue("strjabberport");
				updateurl=(string)keyBranch.GetValue("strupdateurl");
				strupdatebutton=(string)keyBranch.GetValue("strupdatebutton");
				remoting=(string)keyBranch.GetValue("strremotingchannelbutton");
				email=(string)keyBranch.GetValue("AdminEMail");
				smtpserver=(string)keyBranch.GetValue("SMTPServer");
				allerror=(string)keyBranch.GetValue("MailAllErrors");
				strinstalldir=(string)keyBranch.GetValue("installdir");
				cassiniport=(string)keyBranch.GetValue("CassiniPort");

				string strWebControlVirtualPath=(string)keyBranch.GetValue("strVirtualPath");
				
				LangKey=(string)keyBranch.GetValue("LangKey");

				keySoftware.Close();
				keyBranch.Close();

				// Runs only after every registry read above has succeeded.
				this.getDBPortFromConfig();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);

			}
			

			
			// These assignments run whether or not the try failed; values not yet read keep their
			// initial contents.
			txtBoxUpdateUrl.Text=updateurl;
			txtChatPort.Text=jabberport;
			txtAdminPort.Text=tcpport;
			textBoxDBPort.Text=DBPort;
			txtWebControlPort.Text = cassiniport;

			




			// An unknown or missing interval leaves the checkbox at its designer default.
			if(strupdatebutton=="no")
			{
				checkBoxautoUpdate.Checked=false;
			}	
			else if(strupdatebutton=="daily")
			{
				checkBoxautoUpdate.Checked=true;
				radiodaily.Checked=true;
			}
			else if(strupdatebutton=="weekly")
			{
				checkBoxautoUpdate.Checked=true;
				radioweekly.Checked=true;
			}
			else if(strupdatebutton=="monthly")
			{
				checkBoxautoUpdate.Checked=true;
				radiomonthly.Checked=true;
			}
				

					
			txtBoxEmail.Text=email;
			txtBoxSmtpServer.Text=smtpserver;

			// Any value other than "no", including a missing one, turns error mailing on.
			if(allerror=="no")
			{
				checkBoxReportAllErrorsPerMail.Checked=false;
				txtBoxEmail.ReadOnly=true;
				txtBoxSmtpServer.ReadOnly=true;
				
			}
			else
			{
						
				checkBoxReportAllErrorsPerMail.Checked=true;
				txtBoxEmail.ReadOnly=false;
				txtBoxSmtpServer.ReadOnly=false;
			}

			
			


		}
		
		
		/// <summary>
		/// Returns the value of the last MinorNumber element in the install folder's XML. On any
		/// error it returns what was read so far (0 if nothing) and appends strErrorXmlMessage.
		/// </summary>
		private int getMinorVersionNumber(string strInstallDir,string strLocalXmlName)
		{
			
			StreamReader objStreamReader=null;
			XmlTextReader objXmlReader=null;
			int tempVersion=0;
			
						
			try
			{
				// The path joins the registry's installdir, a backslash and the file name, so
				// C:\GC and GroupChat.xml give C:\GC\GroupChat.xml.
				objStreamReader = new StreamReader(strInstallDir + "\\"+strLocalXmlName);
				objXmlReader    = new XmlTextReader(objStreamReader);
				
				// Reads the whole document; each MinorNumber element overwrites the value taken
				// from an earlier one.
				while(objXmlReader.Read())
				{
			
					if (objXmlReader.NodeType == XmlNodeType.Element)
					{
						 if (objXmlReader.Name == "MinorNumber")
						 {				
							 // Moves to the text node inside the element, which holds the number.
							 objXmlReader.Read();
							 tempVersion = Convert.ToInt32(objXmlReader.Value);                  
						 }                    
					}
				}
				
				objXmlReader.Close();
				objStreamReader.Close();
				return tempVersion;
			}
			catch (Exception)
			{
				richTextBoxMessages.Text += strErrorXmlMessage;
				try
				{
					// The readers may still be null here when opening failed; the inner catch
					// absorbs the resulting exception.
					objXmlReader.Close();
					objStreamReader.Close();
				}
				catch(Exception)
				{
				}

				return tempVersion;

                    
			}
		}

		/// <summary>
		/// Treats a port as free when a TCP connect to localhost fails. Any exception counts as
		/// free, and so does a port bound without a listener.
		/// </summary>
		private bool PortIsFree(int port)
		{
			// Connect blocks the UI thread until it succeeds or fails. A listener on the port
			// makes it succeed (busy); a refused connection throws SocketException (free).
			TcpClient tcpClient = new TcpClient();

			try
			{
				tcpClient.Connect("localhost", port);
				return false;
			}
			catch 
			{
				return true;
			}
			finally
			{
				// Close runs after the return value is fixed, in both cases.
				tcpClient.Close();
			}
				
		}
		#endregion

		#region getRegInfo
		/// <summary>
		/// Caches the stored chat, admin and web-control ports for the unchanged-port comparison in
		/// setRegStatus. Errors are swallowed, which leaves the cache empty.
		/// </summary>
		protected void getRegInfo()
		{
			try 
			{
				RegistryKey keySoftware=Registry.LocalMachine.OpenSubKey("Software");
				RegistryKey keyBranch=keySoftware.OpenSubKey(strRegBranch);
				
				
				// Cleared first because Hashtable.Add throws on an existing key; otherwise a
				// second Apply would throw at the first Add and keep the old cache.
				hshServiceSettings.Clear();
				hshServiceSettings.Add("strjabberport",(string)keyBranch.GetValue("strjabberport"));
				hshServiceSettings.Add("strtcpport",(string)keyBranch.GetValue("strtcpport"));
				hshServiceSettings.Add("CassiniPort",(string)keyBranch.GetValue("CassiniPort"));
				keySoftware.Close();
				keyBranch.Close();
			}
			catch (Exception)
			{
			}
		
		}


		#endregion

		#region getDBPortFromConfig
		private void getDBPortFromConfig()
		{
			Assembly asm =  Assembly.GetExecutingAssembly();
			// The config path is relative to the executable's folder, not to the installdir value.
			strPGConfig = System.IO.Path.GetDirectoryName(asm.Location) + @"\DBEngine\data\postgresql.conf";
			StreamReader sr = null;
			try
			{
				// Reset so a file without a port line leaves DBPort empty.
				DBPort = "";
				FileInfo fi = new FileInfo(strPGConfig);
				sr = fi.OpenText();

				string tempString;
				while ((tempString = sr.ReadLine()) != null)
				{
					// Every line is kept so the file can be written back with only the port line
					// replaced. The list is only appended to, so it matches the file read at load.
					objPGConfAL.Add(tempString);
					// Only a line starting exactly with "port =" matches, so a commented "#port ="
					// line is ignored. Example: "port = 5433" splits at '=' (index 5) and gives
					// "5433".
					if (tempString.IndexOf("port =") == 0)
					{
						// When several lines match, the last one wins; "port=5433" without the
						// spaces does not match at all.
						int index = tempString.IndexOf("=");
						DBPort = tempString.Substring(index + 1).Trim();
						// Setting the text here raises textBoxDBPort_TextChanged when the value
						// differs from the box's current text.
						textBoxDBPort.Text = DBPort;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is reported as a missing file, and DBPort stays empty.
				richTextBoxMessages.Text = "File: " + strPGConfig + " not found";
			}
			finally
			{
				if (sr != null)
				{
					sr.Close();
				}
			}
		
		}
		#endregion

		#region hasChannelConflicts
		/// <summary>
		/// Compares trimmed text, not numbers, so "8080" and "08080" do not count as the same port.
		/// Every pair among the four ports is checked.
		/// </summary>
		private bool hasChannelConflicts(RichTextBox richTextBoxMessages, string strErrorChannelConflict)
		{
			
			// Empty boxes compare equal too, so two empty port fields count as a conflict.
			if(textBoxDBPort.Text.Trim()==txtAdminPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}

			if(textBoxDBPort.Text.Trim()==txtChatPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}

			if(textBoxDBPort.Text.Trim()==txtWebControlPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}
			

			
			if(txtAdminPort.Text.Trim()==txtChatPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}

			if(txtChatPort.Text.Trim()==txtWebControlPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}

			if(txtAdminPort.Text.Trim()==txtWebControlPort.Text.Trim())
			{
				richTextBoxMessages.Text +=strErrorChannelConflict;
				return true;
			}

			return false;
		}
		#endregion

		#region DatabasePortCommitTasks
		/// <summary>
		/// Checks a new database port and writes it into postgresql.conf and the stored connection
		/// string. Returns false on a failed check, a missing registry key or a failed write, and
		/// btnOk_Click then saves nothing else.
		/// </summary>
		private bool DatabasePortCommitTasks()
		{
		    // When the port box never changed, nothing is checked or written and the method
		    // returns true.
		    if (DBPortChanged == true)
		    {
				int tempport=65535;
				
				// TextChanged also fires when the port is filled in on load, so DBPortChanged
				// alone does not mean the user edited it. This comparison with the loaded value
				// decides whether anything is written.
				if (DBPort != textBoxDBPort.Text)
				{

					try
					{
						tempport=Convert.ToInt32(textBoxDBPort.Text);
					}
					catch
					{
						richTextBoxMessages.Text += strErrorPortNoNumber.Replace("#PORT#", "DB");
						return false;
					}
			
					// Same range as the other ports: 1 to 65534.
					if(tempport>=65535)
					{
						richTextBoxMessages.Text += strErrorPortInvalidNumber.Replace("#PORT#", "DB");
						return false;
					}
			
					if(tempport<=0)
					{
						richTextBoxMessages.Text += strErrorPortZero.Replace("#PORT#", "DB");
						return false;
					}


					// The conflict check runs before the busy check, so a port shared with another
					// field is reported as a conflict even when it is also in use.
					if(hasChannelConflicts(richTextBoxMessages,strErrorChannelConflict))
					{
						return false;

					}

					if(PortIsFree(tempport)==false)
					{
						richTextBoxMessages.Text += strErrorPortBusy.Replace("#PORT#", tempport.ToString());
						return false;
					}
					
					//Alles ok, Änderungen speichern
					StreamWriter sw = null;
				    try
				    {
						
				
						// StreamWriter with a path truncates the file and writes UTF-8; the whole
						// file is rebuilt from objPGConfAL.
						sw = new StreamWriter(strPGConfig);
						foreach (string tempStr in objPGConfAL)
						{
							// Every line starting with "port =" is replaced; all other lines are
							// written unchanged, in their original order.
							if (tempStr.IndexOf("port =") == 0)
							{
								// The new port is written as typed, with no trimming.
								sw.WriteLine("port = "+textBoxDBPort.Text);
							}
							else
							{
								sw.WriteLine(tempStr);
							}
						}
						// The file has already been rewritten at this point, so an early return
						// keeps the new port in the file but not in the stored connection string.
						RegistryKey keySoftware = Registry.LocalMachine.OpenSubKey("Software", true);
						if (keySoftware == null)
						{
							return false;
						}
						RegistryKey keyBranch = keySoftware.CreateSubKey(strRegBranch);
						if (keyBranch == null)
						{
							return false;
						}
						keyBranch.SetValue("strjabberdbconstring", "Server=127.0.0.1;Port="+textBoxDBPort.Text+";User Id=postgres;Password=YOUR_DB_PASSWORD;Database=groupchat;Pooling=true");
						keySoftware.Close();
						keyBranch.Close();
						// Remembering the written value stops a second Apply with the same port
						// from rewriting the file.
						DBPort = textBoxDBPort.Text;
				    }
				    catch (Exception ex)
				    {
						richTextBoxMessages.Text += ex.Message;
						return false;
				    }
				    finally
				    {
						if (sw != null)
						{
							sw.Close();
						}

						// The restart sits in finally, so it also runs after a write error or a
						// missing registry key in the try above.
						de.obtatra.groupchat.GroupChat_Config.ServiceInstaller.StopService(this.strServicename);
						de.obtatra.groupchat.GroupChat_Config.ServiceInstaller.StartService(this.strServicename);
				    }
				
					// Reached after the write and the restart; btnOk_Click then goes on with the
					// registry settings.
					return true;
				}
		    }
			return true;
		}
		#endregion

		private void textBoxDBPort_TextChanged(object sender, System.EventArgs e)
		{
			// Set on any change, including the text set while loading, and never reset here.
			DBPortChanged = true;
		}

		private void llOpenWebControl_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(@"GCWebControlOpener.exe");
			}
			catch (Exception ex)
			{
				// A failure replaces the message box text with the exception message instead of
				// appending to it.
				richTextBoxMessages.Text = ex.Message;
			}
		}
	}
}
