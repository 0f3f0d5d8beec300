/*
 * Writes error reports to a log file, the Windows event log, or both, using a settings table and
 * an event log that initErrorLogging must set first. writeError picks the targets from Delivery. A
 * failed file write sends the same report to the event log, and event log failures are ignored.
 * Settings are looked up with keys from Names.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;

namespace de.obtatra.groupchat.socketserver
{
	public class WriteError
	{
		public enum Delivery
		{
			LogFile = 1, 
			EMail = 2,
			EventLog = 3,
			both = 4,
			ALL = 5
		}
		
		/// <summary>
		/// Settings table keyed by Names constants: ERRORLOGPATH gives the log file path and
		/// LOGLEVEL the level; null until initErrorLogging runs.
		/// </summary>
		private static Hashtable _hshServiceSet;
		private static EventLog _objEventLog;
		
		/// <summary>
		/// The private constructor does the writing; writeError only creates an instance and
		/// discards it.
		/// </summary>
		private WriteError(string strErrCode, string strErrDesc, string strException, Delivery delType)
		{
			switch(delType)
			{
				case Delivery.LogFile:
					writeFile(strErrCode, strErrDesc, strException);
					break;
				case Delivery.EMail:
					break;
				case Delivery.EventLog:
					writeEventLog(strErrCode, strErrDesc, strException);
					break;
				case Delivery.both:
				// both and ALL take the same path, writing to the file and to the event log.
				case Delivery.ALL:
					writeFile(strErrCode, strErrDesc, strException);
					writeEventLog(strErrCode, strErrDesc, strException);
					break;
			}
		}
		
		public static void initErrorLogging(Hashtable hshServiceSet, EventLog objEventLog)
		{
			_hshServiceSet = hshServiceSet;
			_objEventLog = objEventLog;
		}
		
		public static void writeError(string strErrCode, string strErrDesc, string strException, Delivery delType)
		{
			new WriteError(strErrCode, strErrDesc, strException, delType);
		}
		
		public static void writeEventLogInfo(string strMessage)
		{
			try {	
				_objEventLog.WriteEntry(strMessage, EventLogEntryType.Information);
			} catch(Exception){}
		}
		
		/// <summary>
		/// File.AppendText creates the file if it does not exist; the current local time is
		/// appended after the text.
		/// </summary>
		public void writeTextToFile(string strText, string strFilename)
		{
			using (StreamWriter objTextFile = File.AppendText(strFilename))
			{
				objTextFile.WriteLine(strText + " " + DateTime.Now.ToString());
			}
		}
		
		/// <summary>
		/// Any failure, such as a missing path setting or an I/O error, sends the same report to
		/// the event log instead.
		/// </summary>
		private void writeFile(string strErrCode, string strErrDesc, string strException)
		{
			try
			{
				using (StreamWriter objErrorFile = File.AppendText((string)_hshServiceSet[Names.ERRORLOGPATH]))
				{
					string strError = Environment.NewLine + "errcode:<"  + strErrCode + ">" + Environment.NewLine + "time:<" + DateTime.Now + ">" +
							Environment.NewLine + "description:<" + strErrDesc + ">" + Environment.NewLine + "exception:<" +
							strException + ">" + Environment.NewLine + "-----------------------------------------------------------";
							
					objErrorFile.WriteLine(strError);
				}
			}
			catch(Exception)
			{
				writeEventLog(strErrCode, strErrDesc, strException);
			}
		}
		
		private void writeEventLog(string strErrCode, string strErrDesc, string strException)
		{
			try
			{
				string strError = Environment.NewLine + "errcode:<"  + strErrCode + ">" + Environment.NewLine + "time:<" 
						+ DateTime.Now + ">" + Environment.NewLine + "description:<" + strErrDesc + ">" + Environment.NewLine + "exception:<" +
						strException + ">" + Environment.NewLine + "look at the log file!";
						
				_objEventLog.WriteEntry(strError, EventLogEntryType.Error);					
			}
			catch(Exception){}
		}
		
		/// <summary>
		/// Compares the lowercased LOGLEVEL setting with LOGLEVEL_ADMIN; if the setting is missing,
		/// ToLower throws a NullReferenceException.
		/// </summary>
		public static bool alwaysSentAdminMail()
		{
			return ((string)_hshServiceSet[Names.LOGLEVEL]).ToLower() == Names.LOGLEVEL_ADMIN;
		}
		
		/// <summary>
		/// Uses the same layout as writeFile, but with "code:" in place of "errcode:" and no event
		/// log fallback; every failure is ignored.
		/// </summary>
		public static void writeInfoOnlyFile(string strErrCode, string strErrDesc, string strException)
		{
			try
			{
				using (StreamWriter objErrorFile = File.AppendText((string)_hshServiceSet[Names.ERRORLOGPATH]))
				{
					string strError = Environment.NewLine + "code:<"  + strErrCode + ">" + Environment.NewLine + "time:<" + DateTime.Now + ">" +
							Environment.NewLine + "description:<" + strErrDesc + ">" + Environment.NewLine + "exception:<" +
							strException + ">" + Environment.NewLine + "-----------------------------------------------------------";
							
					objErrorFile.WriteLine(strError);
				}
			}
			catch(Exception){}
		}
	}
}
