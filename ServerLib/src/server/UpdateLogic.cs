/*
 * Keeps a local XML list of downloaded modules and picks which one to load, and checks a remote
 * update feed for a new module, downloads it into the install directory and appends it to the
 * list. doOnlineUpdate reads the feed, asks IsNotRegistered whether the module name is already
 * listed, downloads, then records the entry with the current time in ticks as its Version;
 * getDllToLoad later chooses the newest such Version not in the future. getUpdateTimerInterval
 * turns the configured interval keyword into milliseconds. Paths and URLs are built by plain
 * concatenation, so the install directory and update URL must end with a separator.
 */
namespace de.obtatra.groupchat.server
{
	using System;
	using System.Net;
	using System.Xml;
	using System.IO;
	using System.Text;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using de.obtatra.groupchat;
	using de.obtatra.groupchat.socketserver;

	/// <summary>
	/// Logik zur Update-Prüfung, Update-Download und Update-Ausführung des Server-Checks
	/// </summary>
	public class UpdateLogic
	{
		/// <summary>
		/// Static and public, so a change affects every instance and every method that reads or
		/// writes the list.
		/// </summary>
		public static string localXmlName =	GroupChatConstants.updateXmlFileName;
		public static string strDBSchemaUpdate = GroupChatConstants.DBSchemaUpdate;
		protected string UpdateSuffix = GroupChatConstants.updateFeedFileName;

		public UpdateLogic()
		{
		}



		/// <summary>
		/// Returns oldDllName when the list cannot be read or parsed, otherwise the Name of the
		/// newest entry or, failing that, the last Name read, which is null if the list holds none.
		/// </summary>
		public string getDllToLoad(string strInstalldir, string oldDllName)
		{

			// get dll to load @runTime

			// open xml document
			StreamReader xmlReader = null;
			XmlTextReader reader = null;
			string currentLoadableDll = null;
			string i_dllName = null;
			// Counts element starts since the last completed entry; the parsing assumes each entry
			// contributes exactly four elements.
			int intElementsRead = 0;
			long i_dllNameVersion = 0;
			long tempFirstDllVersionID = 0;
			try
			{
				xmlReader = new StreamReader(strInstalldir  + localXmlName);
				reader = new XmlTextReader(xmlReader);
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == GroupChatConstants.NameConstString)
						{
							// Advances from the start tag to its text node, whose Value is the
							// element content.
							reader.Read();
							i_dllName = reader.Value;
							intElementsRead += 1;
						}
						else if (reader.Name == GroupChatConstants.TimeStampConstString)
						{
							reader.Read();
							intElementsRead += 1;
						}
						else if (reader.Name == GroupChatConstants.VersionConstString)
						{
							reader.Read();
							// A non-numeric Version throws and sends the method to the catch,
							// which returns oldDllName.
							i_dllNameVersion = Convert.ToInt64(reader.Value);
							intElementsRead += 1;
						}
						else
						{
							reader.Read();
							intElementsRead += 1;
						}

						if (intElementsRead == 4)
						{
							
							// Keeps the largest Version still earlier than now; e.g. Versions 100
							// and 200 with now at 300 select 200, and a Version above now is
							// skipped.
							if (i_dllNameVersion > tempFirstDllVersionID)
							{
								// Versions ID größer als bestehender Wert (Abgleich mit Aktuellem Datum)
								if (i_dllNameVersion < DateTime.Now.Ticks)
								{
									tempFirstDllVersionID = i_dllNameVersion;
									currentLoadableDll    = i_dllName;
								}
							}
							
							intElementsRead = 0;
						}
							
						
						
					}
				}
				reader.Close();
				xmlReader.Close();
			}
			catch (Exception e)
			{
				WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.getDllToLoadMethod,
										e.Message,WriteError.Delivery.both);
				try
				{
					reader.Close();
					xmlReader.Close();
				}
				catch
				{
				}
				return oldDllName;
			}

			// if no dll to load found return last dll name
			if (currentLoadableDll != null)
				return currentLoadableDll;
			else
				return i_dllName;

		}

		/// <summary>
		/// Returns milliseconds: daily gives 86,400,000, weekly 604,800,000, monthly 30 days or
		/// 2,592,000,000 (beyond Int32, hence long), twominutes 120,000; no and any unknown keyword
		/// keep -1000000.
		/// </summary>
		public long getUpdateTimerInterval(string strUpdateInterval,long intRemainingTimerVal)
		{
			long dwInterval = -1000000;
			strUpdateInterval = strUpdateInterval.Trim();
			if (strUpdateInterval == GroupChatConstants.notSpecified)
				dwInterval = -1000000;
			if (strUpdateInterval == GroupChatConstants.UpdatesEveryDay)
			{
				TimeSpan tsInterval = new TimeSpan(1, 0, 0, 0, 0);
				dwInterval = Convert.ToInt64(tsInterval.TotalMilliseconds);
			}
			if (strUpdateInterval == GroupChatConstants.UpdatesEveryWeek)
			{
				TimeSpan tsInterval = new TimeSpan(7, 0, 0, 0, 0);
				dwInterval = Convert.ToInt64(tsInterval.TotalMilliseconds);
			}
			if (strUpdateInterval == GroupChatConstants.UpdatesEveryMonth)
			{
				TimeSpan tsInterval = new TimeSpan(30, 0, 0, 0, 0);
				dwInterval = Convert.ToInt64(tsInterval.TotalMilliseconds);
			}
			if (strUpdateInterval == GroupChatConstants.UpdatesEveryTwoMinutes)
			{
				TimeSpan tsInterval = new TimeSpan(0, 0, 2, 0, 0);
				dwInterval = Convert.ToInt64(tsInterval.TotalMilliseconds);
			}

			// A positive remaining value is returned as is, whatever the keyword.
			if (intRemainingTimerVal > 0)
				dwInterval = intRemainingTimerVal;

			return dwInterval;

		}

		/// <summary>
		/// Scans the same list as getDllToLoad and returns false once a completed entry's Name
		/// equals aktDll, true when none does; on any read error it also returns false, so
		/// doOnlineUpdate skips the download.
		/// </summary>
		protected bool IsNotRegistered(string aktDll, string strInstalldir)
		{
			// open xml document
			StreamReader xmlReader = null;
			XmlTextReader reader = null;
			string evalString = null;
			int intElementsRead = 0;
			try
			{
				xmlReader = new StreamReader(strInstalldir + localXmlName);
				reader = new XmlTextReader(xmlReader);
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == GroupChatConstants.NameConstString)
						{
							reader.Read();
							evalString = reader.Value;
							intElementsRead +=1;
						}
						else if (reader.Name == GroupChatConstants.TimeStampConstString)
						{
							reader.Read();
							intElementsRead +=1;
						}
						else if (reader.Name == GroupChatConstants.VersionConstString)
						{
							reader.Read();
							intElementsRead +=1;
						}
						else
						{
							reader.Read();
							intElementsRead += 1;
						}
						
						if (intElementsRead == 4)
						{
							// Compared only when four elements have been counted, using the last
							// Name seen.
							if (evalString == aktDll)
							{
								xmlReader.Close();
								reader.Close();
								return false;
							}
							intElementsRead = 0;
						}
						
					}
				}
				xmlReader.Close();
				reader.Close();
				return true;
			}
			catch (Exception e)
			{
				WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.isNotRegisteredMethod_
									+ localXmlName + GroupChatConstants.methodEndSign,
										e.Message,WriteError.Delivery.both);
				try
				{
					xmlReader.Close();
					reader.Close();
				}
				catch
				{
				}
				// bei fehler dll laden
				return false;
			}
		}

		/// <summary>
		/// Throws GroupChatException when the feed cannot be fetched or parsed; download and
		/// list-update failures are only logged.
		/// </summary>
		public void doOnlineUpdate(string InstallDir, string UpdateUrl)
		{
			// local vars to save data from xml
			string i_name = null;
			string i_location = null;
			long i_timeStamp = 0;
			int i_Version = 0;
			// request stream
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(UpdateUrl + UpdateSuffix);
			StreamReader xmlReader = null;
			XmlTextReader reader = null;
			try
			{
				request.UserAgent = GroupChatConstants.updateReqUserAgent;
				// Both the response and the stream reads give up after three seconds.
				request.Timeout = 3000;
				request.ReadWriteTimeout = 3000;
				WebResponse updateResponse =  request.GetResponse();
				Encoding utf8=Encoding.GetEncoding(GroupChatConstants.encodingString);
				xmlReader = new StreamReader(updateResponse.GetResponseStream(),utf8);
				reader = new XmlTextReader(xmlReader);
				// With no resolver, DTDs and external entities named in the feed are not fetched.
				reader.XmlResolver = null;
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						// Each matching element overwrites the previous value, so with several
						// entries in the feed the last one wins, field by field.
						if (reader.Name == GroupChatConstants.NameConstString)
						{
							reader.Read();
							i_name = reader.Value;
						}
						if (reader.Name == GroupChatConstants.Location)
						{
							reader.Read();
							i_location = reader.Value;
						}
						if (reader.Name == GroupChatConstants.TimeStampConstString)
						{
							reader.Read();
							i_timeStamp = Convert.ToInt64(reader.Value);
						}
						if (reader.Name == GroupChatConstants.DllVersionConstString)
						{
							reader.Read();
							i_Version = Convert.ToInt32(reader.Value);
						}
					}
				}
				xmlReader.Close();
				reader.Close();
				
				
			}
			catch (Exception e)
			{
				WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.doOnlineUpdateMethod_
					+ Convert.ToString(request.Timeout) + GroupChatConstants.urlName_
					+ UpdateUrl  
					+ UpdateSuffix + GroupChatConstants.methodEndSign,
					e.Message,WriteError.Delivery.both);
				Console.WriteLine();
			
				// clean up & throw exception if server unavailable 
				try
				{
					xmlReader.Close();
					reader.Close();
				}
				catch
				{
				}
				throw new GroupChatException(e.Message,GroupChatConstants.doOnlineUpdateMethod);
				
			}

			

			// The name becomes part of the local file path, so anything but a bare file name is
			// rejected before download.
			if (i_name != null && !IsPlainFileName(i_name))
			{
				WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.doOnlineUpdateMethod_
					+ GroupChatConstants.updateAndLoadNewDll + i_name + GroupChatConstants.methodEndSign,
					"Module name is not a plain file name.",WriteError.Delivery.both);
				return;
			}

			// A name already in the list, or a list that cannot be read, ends the update here.
			if (IsNotRegistered(i_name, InstallDir))
			{
				if (RemoteObject.boolDebug)
				{
					WriteError.writeEventLogInfo(GroupChatConstants.updateAndLoadNewDll
												+ i_location + i_name);
				}
				Console.WriteLine();

				// download new dll and save to local dir
				try
				{
					WebClient saver = new WebClient();
					// Source is Location plus Name; target is the install directory plus Name,
					// replacing a file of that name.
					saver.DownloadFile(i_location + i_name,InstallDir +  i_name);
				}
				catch (Exception e)
				{
					WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.doOnlineUpdateMethod_
						+ GroupChatConstants.updateAndLoadNewDll + i_name + GroupChatConstants.methodEndSign,
						e.Message,WriteError.Delivery.both);
					// a module that is not there is not registered
					return;
				}

				// rewrite xml
				XmlDocument xmlDoc = null;
				try
				{
					xmlDoc = new XmlDocument();
					xmlDoc.Load(InstallDir + localXmlName);
					// Builds one entry of Name, Version, TimeStamp and MinorNumber elements, with
					// Version set to the current ticks rather than a feed value; that Version is
					// what getDllToLoad later compares against the clock.
					string strXmlAppend = GroupChatConstants.xmlRootStartElement 
						+ i_name + GroupChatConstants.xmlRootMidEnd
						+ DateTime.Now.Ticks.ToString() + GroupChatConstants.xmlRootAfterMidEnd
						+ i_timeStamp + GroupChatConstants.xmlRootBeforeEnd
						+ Convert.ToString(i_Version) +  GroupChatConstants.xmlRootEnd;
					XmlDocumentFragment xDocFrag = xmlDoc.CreateDocumentFragment();
					xDocFrag.InnerXml = strXmlAppend;
					// Appended as a child of the root element, after all existing entries.
					xmlDoc.DocumentElement.AppendChild(xDocFrag);
					xmlDoc.Save(InstallDir + localXmlName);
				}
				catch (Exception e)
				{
					// A failure here leaves the module file downloaded but unlisted, so the next
					// check downloads it again.
					WriteError.writeError(GroupChatConstants.mainClassName_,GroupChatConstants.doOnlineUpdateMethod_
						+ GroupChatConstants.updatingMetadataFile_ + localXmlName + GroupChatConstants.methodEndSign,
						e.Message,WriteError.Delivery.both);
				}

			}
			else
			{
				if (RemoteObject.boolDebug)
				{
					WriteError.writeEventLogInfo(GroupChatConstants.updateAndLoadNewCurrentDll);
				}
			}
			
		}

		/// <summary>
		/// Rejects empty names, names holding any character Path.GetInvalidFileNameChars lists
		/// (directory separators among them), and the . and .. entries, so the name cannot step
		/// into another directory.
		/// </summary>
		private static bool IsPlainFileName(string name)
		{
			return name.Length > 0
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& name != "." && name != "..";
		}

	}

	
}
