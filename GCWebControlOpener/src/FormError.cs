/*
 * Opens the GroupChat Server web admin page in the default browser, and shows a small error window
 * if that fails. Main builds a WCOpener, whose constructor does all the work: it prepares error
 * reporting to the Application event log, reads settings from the registry, builds a localhost URL
 * and starts it. Any failure is passed to WriteError.writeError and rethrown, so Main can catch it
 * and run FormError, whose OK button ends the program.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using de.obtatra.groupchat;
using de.obtatra.groupchat.socketserver;

namespace GCWebControlOpener
{
	public class FormError : System.Windows.Forms.Form
	{

		private System.Windows.Forms.TextBox txtOutput;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components = null;

		public FormError()
		{
			//
			// For das Windows Forms-Design erforderlich
			//
			InitializeComponent();
		}
 
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt dieser Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormError));
			this.txtOutput = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtOutput
			// 
			this.txtOutput.BackColor = System.Drawing.SystemColors.Info;
			this.txtOutput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtOutput.HideSelection = false;
			this.txtOutput.Location = new System.Drawing.Point(16, 16);
			this.txtOutput.Multiline = true;
			this.txtOutput.Name = "txtOutput";
			this.txtOutput.ReadOnly = true;
			this.txtOutput.Size = new System.Drawing.Size(312, 120);
			this.txtOutput.TabIndex = 0;
			this.txtOutput.Text = "Unable to open the web based admin interface of GroupChat Server in the browser." +
				" Further information was written into the event log.";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(128, 152);
			this.btnOK.Name = "bntOK";
			this.btnOK.Size = new System.Drawing.Size(104, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// FormError
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(344, 190);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtOutput);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormError";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WebControl Opener";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		[STAThread]
		static void Main()
		{
			try
			{
				// The constructor does all the work, so the instance itself is never kept.
				new WCOpener();
				Application.Exit();
			}
			catch (Exception e)
			{
				// A message loop is only started on failure, and it runs until btnOK_Click calls
				// Application.Exit.
				Application.Run(new FormError());
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		class WCOpener
		{
			private void getRegInfo(Hashtable hshServiceSettings) 
			{
				Microsoft.Win32.RegistryKey regParent = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
				// OpenSubKey returns null for a missing key, so the first GetValue call throws
				// inside the try, and finally skips closing the null key.
				Microsoft.Win32.RegistryKey regService = regParent.OpenSubKey("GroupChat_Server");
				try
				{
					// The cast keeps missing string values as null, but strVirtualPath and
					// CassiniPort must exist, because ToString on a missing value throws.
					hshServiceSettings.Add("LogFile",(String)regService.GetValue("LogFile")); 
					hshServiceSettings.Add("SMTPServer",(String)regService.GetValue("SMTPServer")); 
					hshServiceSettings.Add("AdminEMail",(String)regService.GetValue("AdminEMail")); 
					hshServiceSettings.Add("MailAllErrors",(String)regService.GetValue("MailAllErrors")); 
					hshServiceSettings.Add("strjabberport",(String)regService.GetValue("strjabberport")); 
					hshServiceSettings.Add("strjabberdbconstring",(String)regService.GetValue("strjabberdbconstring")); 
					hshServiceSettings.Add("strtcpport",(String)regService.GetValue("strtcpport")); 
					hshServiceSettings.Add("strupdateurl",(String)regService.GetValue("strupdateurl")); 
					hshServiceSettings.Add("strupdatebutton",(String)regService.GetValue("strupdatebutton")); 
					hshServiceSettings.Add("strremotingchannelbutton",(String)regService.GetValue("strremotingchannelbutton")); 
					hshServiceSettings.Add("strVirtualPath", regService.GetValue("strVirtualPath").ToString()); 
					hshServiceSettings.Add("CassiniPort", regService.GetValue("CassiniPort").ToString());
				}
				finally
				{
					regParent.Close();
					if (regService != null) regService.Close();
				}
			}

			private void startApp()
			{
				Hashtable hshServiceSettings;
				try
				{
					hshServiceSettings = new Hashtable();
					System.Diagnostics.EventLog logger = new System.Diagnostics.EventLog("Application");
					logger.Source = "WebControl Opener";
					// Error reporting is set up before the registry read so that a registry
					// failure can still be reported. It gets the same table that getRegInfo fills
					// next.
					WriteError.initErrorLogging(hshServiceSettings, logger);
					getRegInfo(hshServiceSettings);
				}
				catch (Exception e)
				{
					WriteError.writeError(
						"ERR-GCWO",
						"Error reading registry values for GroupChat WebControl Opener.", 
						e.Message, 
						WriteError.Delivery.ALL 
						);
					throw e;
				}

				try
				{
					String virtualDir = Convert.ToString(hshServiceSettings["strVirtualPath"]);
					String port = Convert.ToString(hshServiceSettings["CassiniPort"]);

					if (!virtualDir.StartsWith("/")) virtualDir = "/" + virtualDir;
					if (!virtualDir.EndsWith("/")) virtualDir = virtualDir + "/";

					// Starting a URL hands it to the shell, which opens it in the default browser.
					System.Diagnostics.Process.Start(
						"http://localhost:" + port + virtualDir + "index.html");
 				}
				catch (Exception e)
				{
					WriteError.writeError(
						"ERR-GCWO",
						"Error opening GroupChat WebControl admin interface with browser.", 
						e.Message, 
						WriteError.Delivery.ALL 
						);
					throw e;
				}
			}

			public WCOpener()
			{
				startApp();
			}
			
		}

	}
}
