/*
 * Serves a remoted admin object for the group chat server. The constructor reads settings from the
 * registry and a local XML file, then decrypts and splits a license string into a MAC address,
 * product key, expiry ticks and domain. It also starts a recurring timer and loads an assembly
 * that UpdateLogic picks. Every public method first runs checkAuth against those license parts and
 * then delegates to GCAdmin, logging any failure and rethrowing it as GroupChatException. The
 * timer callback counts down to an online update, writes the remaining countdown back to the
 * registry, and reloads the assembly whenever UpdateLogic names a different file.
 */
using System;
using System.Runtime.Remoting;
using System.Reflection;
using System.Timers;
using System.IO;
using System.Xml;
using System.Data;
using Microsoft.Win32;
using de.obtatra.sharedcommon;
using de.obtatra.groupchat.gcadminserverlib;
using de.obtatra.groupchat.gcconfig;
using de.obtatra.groupchat.socketserver;

namespace de.obtatra.groupchat.server
{
	/// <summary>
	/// Gegen diese Instanz wird vom Client aus .NET remoted
	/// </summary>
	public class RemoteObject: MarshalByRefObject
	{
		#region Debugging

    /// <summary>
    /// Static, so one switch affects every instance; it only gates extra event-log info entries and
    /// console output and never changes the control flow.
    /// </summary>
    public static bool boolDebug = false;

		#endregion
    
		#region Fehlertexte

    /// <summary>
    /// Timer period in milliseconds (300000 ms is five minutes); OnEvent also subtracts this same
    /// amount from the update countdown on each tick, so the two must stay equal.
    /// </summary>
    private int intCheckSequence = 300000;

    /// <summary>
    /// Static texts shared by all instances and concatenated into event-log entries and
    /// GroupChatException messages; cErrMsg is overwritten by every failure, so it holds only the
    /// latest one.
    /// </summary>
    private static string cErr       = "Configuration Error";
    private static string cErrMsg    = "";
    private static string cRoot      = "";
    private static string tSpMinus   = "";
    private static string tErrMsg    = "";
    private static string tErrMsg1   = "";
    private static string tErrMsg2   = "";
    private static string tErrMsg3   = "";
    private static string tErrMsg4   = "";
    private static string tErrMsg5   = "";
    private static string tErrMsg6   = "";
    private static string tErrMsg7   = "";
    private static string tErrUpdate1 = "";
    private static string tErrUpdate2 = "";
    private static string sErrAuth   = "";

    /// <summary>
    /// Becomes true only after the decrypted license string has been split into all four parts;
    /// while it is false, checkAuth returns 1 and every public method throws.
    /// </summary>
    private bool bValPass;
    private string cRootPath;
    private string cGcLocalStoragePath;
    private string cHeartBeat;
    private string cDllName;
    /// <summary>
    /// Kept as a field so the timer stays referenced for the object's lifetime, and with it the
    /// OnEvent subscription.
    /// </summary>
    private System.Timers.Timer myTimer;
    private Assembly _aObject;
    /// <summary>
    /// Seeded from the registry in the constructor, then overwritten on each tick with the
    /// remaining countdown and fed back into getUpdateTimerInterval, so it carries the countdown
    /// across ticks and across restarts.
    /// </summary>
    private long intHeartBeat;
    private string cRefMac;
    /// <summary>
    /// Both helpers are created by field initialisers, which run before the constructor body;
    /// GCAdmin receives Config.DBConnectionString at that point.
    /// </summary>
    private UpdateLogic objUpdateLogic = new UpdateLogic();
    private GCAdmin GCA = new GCAdmin(Config.DBConnectionString);
    /// <summary>
    /// -1000000 is the sentinel for "not set"; OnEvent skips the countdown and the registry write
    /// while intHbc still holds it.
    /// </summary>
    private long intTimeToCheck = -1000000;
    private long intHbc = -1000000;
    /// <summary>
    /// The four license parts filled in by the constructor's parse step; they stay empty strings
    /// unless decryption and splitting both succeed.
    /// </summary>
    private string cMacRef = "";
    private string cMac = "";
    private string cProductKey = "";
    private string cTimeTicks = "";
    private string cDomain = "";
    private string cRefKey = "";
    private string cRefCustomer = "";

    /// <summary>
    /// Each stage catches and logs its own failure and construction goes on with the fields at
    /// their defaults, so a broken setup shows up later as checkAuth refusing calls rather than as
    /// a failed construction.
    /// </summary>
    public RemoteObject()
		{
			Microsoft.Win32.RegistryKey key   = null;
      Microsoft.Win32.RegistryKey rootKey  = null;

			try
			{
        XMLConfig X = new XMLConfig();

        string cRegBranch = X.getRegBranch();
        // An empty branch from XMLConfig falls back to the fixed subkey name "GroupChatServer".
        string cSubRegKey = (cRegBranch==""? "GroupChatServer" : cRegBranch);
        
        
        
        // Opened writable under HKLM; if the key or the subkey is missing, OpenSubKey returns null
        // and the next member access throws, which lands in the catch below.
        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ConstManager.gcAdminBaseRegKey, true);
				rootKey = key.OpenSubKey(cSubRegKey);
				this.cRootPath           = rootKey.GetValue(ConstManager.gcGlobalName).ToString();
				this.cGcLocalStoragePath = rootKey.GetValue(ConstManager.gcStoragePathName).ToString();
				// cHeartBeat is read from the value named gcDLLName and is later passed only to
				// getUpdateTimerInterval.
				this.cHeartBeat          = rootKey.GetValue(ConstManager.gcDLLName).ToString();
				// A non-numeric registry value makes Convert.ToInt64 throw; the catch then leaves
				// intHeartBeat at 0.
				this.intHeartBeat        = Convert.ToInt64(rootKey.GetValue(ConstManager.gcHeartBeatRegName).ToString());

				key.Close();
				rootKey.Close();
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, tErrMsg, E.Message, WriteError.Delivery.EventLog);
				GroupChatException e = new GroupChatException(cErr + tSpMinus + E.Message, cRoot);
				cErrMsg = printStackTrace(e);
				// Cleanup in the failure path: either key may still be null, so any exception from
				// closing is swallowed here.
				try
				{
					key.Close();
					rootKey.Close();
				}
				catch
				{
					// tut aber nichts zur Sache
				}
			}
        
			try
			{
				// If NicInfo fails, ConstManager.MAC_CAPTION takes the MAC's place; checkAuth then
				// compares that value against the licensed MAC.
				NicInfo NI = new NicInfo();
				cMac = NI.getMac();
			}
			catch (Exception)
			{
				cMac = ConstManager.MAC_CAPTION;
			}

			StreamReader   sr   = null;
			XmlTextReader  xr   = null;

			try
			{
				// The path is built by plain concatenation, so cRootPath must already end with a
				// directory separator. Setting XmlResolver to null stops the reader from fetching
				// any external entities or DTDs.
				sr   = new StreamReader(this.cRootPath + UpdateLogic.localXmlName);
				xr   = new XmlTextReader(sr);
				xr.XmlResolver = null;

				// For each matching element, the extra Read moves onto its child node and Value
				// takes that node's text. If the same element appears more than once, the last one
				// wins.
				while (xr.Read())
				{
					if (xr.NodeType == XmlNodeType.Element)
					{
						if (xr.Name == ConstManager.XmlRefMac)
						{
							xr.Read();
							cRefMac = xr.Value;
						}
						if (xr.Name == ConstManager.XmlRefCustomer)
						{
							xr.Read();
							cRefCustomer = xr.Value;
						}
					}
				}

				sr.Close();
				xr.Close();
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, tErrMsg4 + UpdateLogic.localXmlName + tErrMsg5, E.Message, WriteError.Delivery.EventLog);
				GroupChatException e = new GroupChatException(cErr + tSpMinus + E.Message, cRoot);
				cErrMsg = printStackTrace(e);
				try
				{
					sr.Close();
					xr.Close();
				}
				catch
				{
					// tut aber nichts zur Sache
				}
			}

			// Checks run in order: the customer ID must match, then the reference MAC element must
			// have been found, and only then is decryption tried. A failed file read leaves
			// cRefCustomer null, which fails the first check unless customerID is null as well.
			if (cRefCustomer != ConstManager.customerID)
			{
				WriteError.writeError(cErr, tErrMsg1, tErrMsg3, WriteError.Delivery.EventLog);
				GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg3, cRoot);
				cErrMsg = printStackTrace(e);
			}
			else if (cRefMac == null)
			{
				WriteError.writeError(cErr, tErrMsg1, tErrMsg2, WriteError.Delivery.EventLog);
				GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg2, cRoot);
				cErrMsg = printStackTrace(e);
			}
			else
			{
				RSACryptography RSAC = null;

				try
				{
					// The RSA helper is built from the same XML file that supplied cRefMac.
					RSAC = new RSACryptography(cRootPath + UpdateLogic.localXmlName);
				}
				catch (Exception E)
				{
					WriteError.writeError(cErr, tErrMsg4 + UpdateLogic.localXmlName + tErrMsg5, tErrMsg2, WriteError.Delivery.EventLog);
					GroupChatException e = new GroupChatException(cErr + tErrMsg1 + E.Message, cRoot);
					cErrMsg = printStackTrace(e);
				}

				try
				{
					// Any decryption failure clears cRefKey, so the split below is skipped and
					// bValPass stays false.
					this.cRefKey = RSAC.decPub(cRefMac);
				}
				catch (Exception)
				{
					this.cRefKey = "";
					WriteError.writeError(cErr, tErrMsg1, tErrMsg2, WriteError.Delivery.EventLog);
					GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg2, cRoot);
					cErrMsg = printStackTrace(e);
				}

				try
				{
					// The plaintext holds four fields joined by ConstManager.FRAGEND, and the +1
					// offsets assume a one-character separator. Example with separator S and "AAS
					// BBS CCS DD" written without spaces (AASBBSCCSDD): intPosFin=2 gives cMacRef
					// "AA", intPosFin1=5 gives cProductKey "BB", intPosFin2=8 gives cTimeTicks
					// "CC", and the rest, "DD", is cDomain.
					if (cRefKey != "")
					{
						int intPosFin;
						intPosFin = cRefKey.IndexOf(ConstManager.FRAGEND);

						// If a separator is missing, IndexOf returns -1, and the negative length
						// passed to Substring throws ArgumentOutOfRangeException; that is caught
						// below and bValPass stays false.
						this.cMacRef = cRefKey.Substring(0, intPosFin);

						int intPosFin1;
						intPosFin1 = cRefKey.IndexOf(ConstManager.FRAGEND, intPosFin + 1);
						this.cProductKey = cRefKey.Substring(intPosFin + 1, intPosFin1 - intPosFin - 1);

						int intPosFin2;
						intPosFin2 = cRefKey.IndexOf(ConstManager.FRAGEND, intPosFin1 + 1);
						this.cTimeTicks = cRefKey.Substring(intPosFin1 + 1, intPosFin2 - intPosFin1 - 1);
						this.cDomain = cRefKey.Substring(intPosFin2 + 1);
						// Set last, so a partly parsed string never counts as a valid license.
						this.bValPass = true;
					}
				}
				catch (Exception)
				{
					this.cRefKey = "";
					WriteError.writeError(cErr, tErrMsg1, tErrMsg2, WriteError.Delivery.EventLog);
					GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg2, cRoot);
					cErrMsg = printStackTrace(e);
				}
			}

			// The starting countdown comes from UpdateLogic; intHbc is the working copy that
			// OnEvent decrements.
			this.intTimeToCheck = objUpdateLogic.getUpdateTimerInterval(this.cHeartBeat, this.intHeartBeat);
			this.intHbc = this.intTimeToCheck;

			// System.Timers.Timer raises Elapsed on a thread-pool thread every intCheckSequence ms
			// because AutoReset is true. It is enabled before the handler is attached, but the
			// first tick comes a full interval later.
			this.myTimer = new System.Timers.Timer();
			this.myTimer.Interval = this.intCheckSequence;
			this.myTimer.AutoReset = true;
			this.myTimer.Enabled = true;

			myTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnEvent);

			if (boolDebug)
			{
				WriteError.writeEventLogInfo(ConstManager.intEventStartCheckIntervall + this.intTimeToCheck + ConstManager.intEventSpuleren);
			}

			try
			{
				// UpdateLogic picks the assembly file name under cRootPath. If loading that file
				// fails, the error is logged, but cDllName keeps the new name, so OnEvent will not
				// try again unless getDllToLoad later returns a different name.
				this.cDllName = objUpdateLogic.getDllToLoad(this.cRootPath, this.cDllName);

				try
				{
					this._aObject = Assembly.LoadFrom(this.cRootPath + this.cDllName);
				}
				catch (Exception E)
				{
					WriteError.writeError(cErr, tErrUpdate1 + this.cDllName + tErrUpdate2, E.Message, WriteError.Delivery.EventLog);
					GroupChatException e = new GroupChatException(cErr + tErrUpdate1 + this.cDllName + tErrUpdate2 + E.Message, cRoot);
					cErrMsg = printStackTrace(e);
				}
			}
			catch (Exception E)
			{
				if (boolDebug)
				{
					Console.Out.WriteLine(ConstManager.intRmDLLLaden + E.Message);
				}

				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				GroupChatException e = new GroupChatException(cErr + tSpMinus + E.Message, cRoot);
				cErrMsg = printStackTrace(e);
			}
		}

		/*
		 * "initialize"-Life-Time-Service
		 * Ziel: Remoted-object hat eine unbegrenzte Lebensdauer (InitialLeaseTime 0)
		 */
		public override object InitializeLifetimeService()
		{
			// Lease properties can only be changed while the lease is still in the Initial state.
			// A zero InitialLeaseTime gives the lease no expiry, so the remoting lease manager
			// never disconnects this object.
			System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.Zero;
			}
			return lease;
		}

		/*
		 * periodisches Event: Online-Update pruefen und ggf. die aktuelle DLL laden
		 */
    private void OnEvent(object source, ElapsedEventArgs e)
    {
        // A tick that finds intHbc at or below zero runs the online update first; either way the
        // interval is then fetched again from UpdateLogic, using intHeartBeat from the previous
        // tick. Example: if getUpdateTimerInterval returns 900000, intHbc becomes 600000 after the
        // subtraction, and 600000 is stored and written to the registry.
        if (intHbc != -1000000)
        {
            if (intHbc <= 0)
            {
                // Timer steht auf 0 dann soll geprueft werden
                objUpdateLogic.doOnlineUpdate(cRootPath, cGcLocalStoragePath);
                intHbc = objUpdateLogic.getUpdateTimerInterval(cHeartBeat, intHeartBeat);
                intTimeToCheck = intHbc;
                if (boolDebug)
                {
                    WriteError.writeEventLogInfo(ConstManager.intEventStartCheckIntervall + intTimeToCheck + ConstManager.intMinutes);
                }
            }
            else
            {
                // Timer ist noch nicht ganz runter
                intHbc = objUpdateLogic.getUpdateTimerInterval(cHeartBeat, intHeartBeat);
                intTimeToCheck = intHbc;
            }

            // One timer period is deducted per tick, and the result goes into intHeartBeat, which
            // is what carries the countdown to the next tick.
            intHbc = intHbc - intCheckSequence;

            intHeartBeat = intHbc;
            if (boolDebug)
            {
                WriteError.writeEventLogInfo(ConstManager.intEventStartCheckIntervall + intHeartBeat + ConstManager.intMinutes);
            }

            // The countdown is written under gcAdminRegCustomerKey, which CreateSubKey opens or
            // creates, while the constructor reads intHeartBeat from the subkey chosen through
            // getRegBranch.
            RegistryKey key    = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ConstManager.gcAdminBaseRegKey, true);
            if (key == null)    
            {
                // An early return here also skips the assembly check further down for this tick.
                return;	// Write to Subkey errored
            }
            RegistryKey rootKey = key.CreateSubKey(ConstManager.gcAdminRegCustomerKey); 
            if (rootKey == null)    
            {
                return;	// Write to Subkey errored
            }
            rootKey.SetValue(ConstManager.gcHeartBeatRegName, Convert.ToString(intHeartBeat));
            key.Close();
            rootKey.Close();
        }

        // Runs on every tick, even while the countdown is at its sentinel. A changed name causes
        // the new file to be loaded into _aObject; the assembly loaded earlier stays in the
        // AppDomain, since assemblies cannot be unloaded one at a time.
        string strDllToLoad = objUpdateLogic.getDllToLoad(cRootPath, cDllName);

        if (cDllName != strDllToLoad)
        {
                           
            cDllName = strDllToLoad;
            try
            {
                _aObject = Assembly.LoadFrom(cRootPath + cDllName);
            }
            catch (Exception E)
            {
                WriteError.writeError(cErr, tErrUpdate1 + cDllName + tErrUpdate2, E.Message, WriteError.Delivery.EventLog);
                GroupChatException e1 = new GroupChatException(cErr + tSpMinus + E.Message, cRoot);
                cErrMsg = printStackTrace(e1);
            }
        }

        if (boolDebug)
        {
            WriteError.writeEventLogInfo("In use: " + cDllName);
        }
    }
		#endregion

		#region Vorhandene Logik aus der GCAdmin-Serverklasse

		/// <summary>
		/// Pattern shared by every public method: a nonzero checkAuth result throws with sErrAuth,
		/// and GCAdmin failures are logged to the event log and rethrown as GroupChatException
		/// carrying only the message, not the original exception type.
		/// </summary>
		public System.Collections.ArrayList getRoomList()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getRoomList();
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		/// <summary>
		/// The room name is passed to GCAdmin unchanged; this layer does no checks on it beyond the
		/// license gate.
		/// </summary>
		public System.Collections.ArrayList getRoom(string strRoomName)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getRoom(strRoomName);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public System.Collections.ArrayList getUsers()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getUsers();
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		/// <summary>
		/// Both paging arguments go straight to GCAdmin, which alone gives meaning to the record
		/// count and the position.
		/// </summary>
		public System.Collections.ArrayList getUserPagingInfo(int intNumberOfRecords, int intPosition)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getUserPagingInfo(intNumberOfRecords, intPosition);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

    /// <summary>
    /// Same arguments as getUserPagingInfo but returns the page itself; a caller would normally
    /// pair the two with identical values.
    /// </summary>
    public System.Collections.ArrayList getUserPaging(int intNumberOfRecords, int intPosition)
    {
        if (checkAuth() != 0)
        {
            throw new GroupChatException(sErrAuth, cRoot);
        }

        try
        {
            return GCA.getUserPaging(intNumberOfRecords, intPosition);
        }
        catch (Exception E)
        {
            WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
            throw new GroupChatException(E.Message, cRoot);
        }
    }

		/// <summary>
		/// Returns the total occupant count from GCAdmin; getOccupants narrows it to one room.
		/// </summary>
		public int getAllOccupants()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getAllOccupants();
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public int getOccupants(string strRoomName)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getOccupants(strRoomName);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public System.Collections.ArrayList getRoomAffiliation(string strRoomName)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				return GCA.getRoomAffiliation(strRoomName);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		/// <summary>
		/// The affiliation and delete option are plain ints that GCAdmin interprets; invalid values
		/// surface only as a GroupChatException from this wrapper.
		/// </summary>
		public void setRoomAffiliation(string strRoomName, string strJidBare, int intAffiliation, int intDeleteOption)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				GCA.setRoomAffiliation(strRoomName, strJidBare, intAffiliation, intDeleteOption);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		/// <summary>
		/// The GCRoom argument crosses the remoting boundary, so the client must be able to
		/// serialize it.
		/// </summary>
		public void addRoom(GCRoom objRoom)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				GCA.addRoom(objRoom);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public void changeRoom(GCRoom objRoom)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
        GCA.changeRoom(objRoom);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public void deleteRoom(string strRoomName)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}
      
			try
			{
        GCA.deleteRoom(strRoomName);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		/// <summary>
		/// The username, password and default affiliation are forwarded unchanged; this layer
		/// neither checks nor stores the password.
		/// </summary>
		public void addUser(string strUsername, string strPassword, string strDefaultAffiliation)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				GCA.addUser(strUsername, strPassword, strDefaultAffiliation);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

		public void deleteUser(string strUsername)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
        GCA.deleteUser(strUsername);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

    public void setOperatorStatus(string strUsername)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        GCA.setOperatorStatus(strUsername);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    public void deleteOperatorStatus(string strUsername)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        GCA.deleteOperatorStatus(strUsername);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    
    /// <summary>
    /// The two user names are passed in the given order; whether the relation is directional
    /// depends on GCAdmin.
    /// </summary>
    public void addContactListRelation(string strUserName1, string strUserName2)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        GCA.addContactListRelation(strUserName1, strUserName2);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    public void deleteContactListRelation(string strUserName1, string strUserName2)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        GCA.deleteContactListRelation(strUserName1, strUserName2);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    /// <summary>
    /// Forwards the avatar URL and MIME type code to GCAdmin as given.
    /// </summary>
    public void setAvatar(string strUsername, string strAvatarUrl, int intMimeType)
    {
        if (checkAuth() != 0)
        {
            throw new GroupChatException(sErrAuth, cRoot);
        }

        try
        {
            GCA.setAvatar(strUsername, strAvatarUrl, intMimeType);
        }
        catch (Exception E)
        {
            WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
            throw new GroupChatException(E.Message, cRoot);
        }
    }

		

// 		REGISTRY
		



		// Port des internen Jabber-XML-Servers
		public int getJabberServerPort()
		{
			// Unlike the host getter below, the port comes from GCAdmin.
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getJabberServerPort();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}
    
		// Host, mit dem der Server gestartet wurde
		public string getJabberServerHost()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        // Reads the static Config value directly and does not go through GCAdmin.
        return Config.JabberServerHostIP;
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}
    
		// (Serverweite) JID-Domaene lesen
		public string getJidDomain()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getJidDomain();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}
    
		// (Serverweite) JID-Domaene setzen
    public void setJidDomain(string strJidDomain)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setJidDomain(strJidDomain);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// Pruefen, ob uebergebener ProductKey mit dem Wert aus der Lizenz korrespondiert
		public bool isValidProductKey(string strProductKey)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
				// Compares case-insensitively with ToLower under the current culture. A null
				// argument returns false, and since checkAuth already demanded a parsed license,
				// cProductKey is set here.
				if (strProductKey != null)
				{
					if (cProductKey.ToLower() == strProductKey.ToLower())
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}

			// Reached only when strProductKey is null.
			return false;
		}

		// den Server-Dienst neu starten
    public void forceServiceRestart()
		{
			// Only delegates to GCAdmin; what a restart does to this remoted object is up to the
			// code behind that call.
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.forceServiceRestart();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}
    
		// liest Mode fuer User-auflisten
		public string getUserListMode()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getUserListMode();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt Mode fuer User-auflisten
		public void setUserListMode(string strUserListMode)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setUserListMode(strUserListMode);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// liest den Authentifizierungsmodus
		public string getAuthType()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getAuthType();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt den Authentifizierungsmodus
		public void setAuthType(string strAuthType)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setAuthType(strAuthType);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

    // setzt die External-Authentication-URL
    // Die URL, die regelmaessig nach Authentifizierungen befragt wird
    public void setExternalAuthURL(string strAuthURL)
    {
		  if (checkAuth() != 0)
		  {
			  throw new GroupChatException(sErrAuth, cRoot);
		  }

      try
      {
        GCA.setExternalAuthURL(strAuthURL);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    // setzt die External-Avatare-URL
    // Die URL, die regelmaessig nach Avataren befragt wird
    public void setExternalAvatarURL(string strAvatarURL)
    {
		  if (checkAuth() != 0)
		  {
			  throw new GroupChatException(sErrAuth, cRoot);
		  }

      try
      {
        GCA.setExternalAvatarURL(strAvatarURL);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    // liest die External-Authentication-URL
    public string getExternalAuthURL()
    {
		  if (checkAuth() != 0)
		  {
			  throw new GroupChatException(sErrAuth, cRoot);
		  }

      try
      {
        return GCA.getExternalAuthURL();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    // liest die External-Avatare-URL
    public string getExternalAvatarURL()
    {
		  if (checkAuth() != 0)
		  {
			  throw new GroupChatException(sErrAuth, cRoot);
		  }

      try
      {
        return GCA.getExternalAvatarURL();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

		// liest den Timeout-Wert fuer die externe Authentifizierung in Millisekunden
		public int getAuthTimeout()
		{
			// Units are taken from GCAdmin as they stand: milliseconds for the auth timeout,
			// minutes for the message timeout and the idle timeout.
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getAuthTimeout();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// liest die Anzahl der zu speichernden Nachrichten zur Historienanzeige
		public int getMessageHistory()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getMessageHistory();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// liest den Timeout-Wert fuer die Historienanzeige in Minuten
		public int getMessageTimeOut()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getMessageTimeOut();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt den Timeout-Wert fuer die externe Authentifizierung in Millisekunden
		public void setAuthTimeout(int intTimeout)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setAuthTimeout(intTimeout);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt die Anzahl der zu speichernden Nachrichten zur Historienanzeige
		public void setMessageHistory(int intMessageHistory)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setMessageHistory(intMessageHistory);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt den Timeout-Wert fuer die Historienanzeige in Minuten
		public void setMessageTimeOut(int intMessageTimeOut)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setMessageTimeOut(intMessageTimeOut);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}


		// liest Idle-Timeout in Minuten
		public int getIdleTimeout()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.getIdleTimeout();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// setzt Idle-Timeout in Minuten
		public void setIdleTimeout(int intIdleTimeout)
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.setIdleTimeout(intIdleTimeout);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// liefert, ob Fallback zu internen Usern fuer interne Authentifizierung erlaubt ist
		public bool isAuthFallbackAllowed()
		{
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        return GCA.isAuthFallbackAllowed();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

		// erlaubt/verbietet Fallback zu internen Usern bei die interne Authentifizierung 
		public void allowAuthFallback(bool bolValue)
		{
			// The bool is forwarded as given, and isAuthFallbackAllowed reads the same setting
			// back.
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

      try
      {
        GCA.allowAuthFallback(bolValue);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
		}

    
    // liefert, ob das Setzen per URL von externen Avatare erlaubt ist
    public bool isExternalAvatarsAllowed()
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        return GCA.isExternalAvatarsAllowed();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }
    
    // erlaubt/verbietet das Setzen von externen Avataren per URL 
    public void allowExternalAvatars(bool bolValue)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        GCA.allowExternalAvatars(bolValue);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // erlaubt/verbietet die S2S-Untertuetzung
    public void allowS2S(bool bolValue)
    {
      // Same forwarding as the other switches; isS2SAllowed reads this setting back.
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        GCA.allowS2S(bolValue);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // liefert, ob die S2S-Untertuetzung aktiv ist
    public bool isS2SAllowed()
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        return GCA.isS2SAllowed();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // erlaubt/verbietet die Unterstuetzung fuer foreign Clients
    public void allowForeignClient(bool bolValue)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        GCA.allowForeignClient(bolValue);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // liefert, ob die Unterstuetzung fuer foreign Clients aktiv ist
    public bool isForeignClientAllowed()
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

       try
      {
        return GCA.isForeignClientAllowed();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // liefert den S2S-Port fuer die Server-2-Server-Kommunikation
    public int getS2SPort()
    {
      // The S2S port is separate from the Jabber server port returned by getJabberServerPort.
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        return GCA.getS2SPort();
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

    // setzt den S2S-Port fuer die Server-2-Server-Kommunikation
    public void setS2SPort(int intS2SPort)
    {
      if (checkAuth() != 0)
      {
        throw new GroupChatException(sErrAuth, cRoot);
      }

      try
      {
        GCA.setS2SPort(intS2SPort);
      }
      catch (Exception E)
      {
        WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
        throw new GroupChatException(E.Message, cRoot);
      }
    }

		// Chatlog-Abfrage als DataSet
		public DataSet getChatLog(int intNumberOfRecords	, int intPosition		, DateTime FromDate		, DateTime ToDate		, DateTime FromTime		, DateTime ToTime, string strJidOrNick, bool bolJid		, string strRoomName , string strBodyContent)
		{
			// All ten filters go to GCAdmin unchanged; dates and times arrive as separate DateTime
			// values and are combined there. The DataSet crosses the remoting boundary by
			// serialization.
			if (checkAuth() != 0)
			{
				throw new GroupChatException(sErrAuth, cRoot);
			}

			try
			{
        return GCA.getChatLog(intNumberOfRecords	, intPosition, FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);
			}
			catch (Exception E)
			{
				WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
				throw new GroupChatException(E.Message, cRoot);
			}
		}

    /// <summary>
    /// The same filters as getChatLog but without paging, so the whole matching log is returned in
    /// one DataSet.
    /// </summary>
    public DataSet getChatLogAll(DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
    {
        if (checkAuth() != 0)
        {
            throw new GroupChatException(sErrAuth, cRoot);
        }

        try
        {
            return GCA.getChatLogAll(FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);
        }
        catch (Exception E)
        {
            WriteError.writeError(cErr, "", E.Message, WriteError.Delivery.EventLog);
            throw new GroupChatException(E.Message, cRoot);
        }
    }


		/*
		 * stellt die Berechtigung anhand der Lizenz fest
     * RückgabeWerte: 0 OK, 1 Lizenz ungueltig, 2 falscher Host, 3 Lizenz abgelaufen
		 */
    private int checkAuth()
    {
        // Called at the start of every public method; it logs on each failing call, so a bad
        // license writes one event-log entry per request.
        if (boolDebug)
        {
            WriteError.writeEventLogInfo("MAC aus Registry :   " + cMacRef + " MAC vom System  " + cMac + " Timeout:  " + cTimeTicks + " Ablaufdatum: " + System.DateTime.Now.Ticks);
        }

        // Code 1 comes first: without a fully parsed license, none of the other fields can be
        // trusted.
        if (!bValPass)
        {
            WriteError.writeError(cErr, tErrMsg1, tErrMsg2, WriteError.Delivery.EventLog);
            GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg2, cRoot);
            cErrMsg = printStackTrace(e);
            return 1;
        }

        // The MAC is compared with case-sensitive string equality against the value read at
        // construction; any mismatch, including the fallback caption, returns 2.
        if (cMacRef == cMac)
        {
            // cTimeTicks is parsed again on every call. The same -1000000 sentinel used for the
            // countdown marks a license with no expiry here.
            if (-1000000 == Convert.ToInt64(cTimeTicks))
            {
                if (boolDebug)
                {
                    WriteError.writeEventLogInfo(ConstManager.intTimeTicksEternel);
                }

                return 0;	// unlimited-Lizenz
            }
            else if (DateTime.Now.Ticks < Convert.ToInt64(cTimeTicks))
            {
                if (boolDebug)
                {
                    WriteError.writeEventLogInfo(ConstManager.intTimeTicksPass);
                }
                return 0;	// limitierte Lizenz noch nicht abgelaufen
            }
            else
            {
                WriteError.writeError(cErr, tErrMsg1, tErrMsg6, WriteError.Delivery.EventLog);
                GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg6, cRoot);
                cErrMsg = printStackTrace(e);
                return 3;	// limitierte Lizenz abgelaufen
            }
        }
        else
        {
            WriteError.writeError(cErr, tErrMsg1, tErrMsg7, WriteError.Delivery.EventLog);
            GroupChatException e = new GroupChatException(cErr + tErrMsg1 + tErrMsg7, cRoot);
            cErrMsg = printStackTrace(e);
            return 2;	// fremder Host!
        }
    }
    #endregion

		#region Helfer
		/*
    * Stacktrace als String
    */
    private String printStackTrace(System.Exception e)
    {
        // These exceptions are created but never thrown, so the string holds only the type and
        // message and has no stack frames.
        return e.ToString();
    }
    #endregion
	}
}
