using System;
using System.Collections;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Data;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

using de.obtatra.groupchat.gcconfig;
using de.obtatra.groupchat.server;

namespace de.obtatra.groupchat.client
{
	/// <summary>
	/// Administration class for the Group Chat Service, which supports addding/deleting/modifying
	/// users and rooms, configuring server settings, and viewing chat logs.
	/// </summary>
	public class GroupChatClient
	{
		#region private members

		private RemoteObject objRemotePublicObject = null;
		
		private IChannel  channel = null;
		
		private ProtocolType intProtocolType;

		#endregion

		#region public properties
		
		/// <summary>
		/// Flag indicating if HTTP or TCP protocol is used for RPC communication.
		/// </summary>
		public ProtocolType ProtocolUsed
		{
			// Set only in the constructor. It holds the protocol actually used, so an unknown
			// requested value shows up here as TCP.
			get{ return intProtocolType;}
		}
		
		#endregion

		#region constructors

		/// <summary>
		/// Constructor for connecting to the Group Chat Service with TCP or HTTP protocol.
		/// </summary>
		/// <param name="strServerIP">IP in string format of the Group Chat Service.</param>
		/// <param name="intServerPort">Remoting port of the Group Chat Service.</param>
		/// <param name="enumProtocolType">Flag indicating if connection is TCP.</param>
		public GroupChatClient(string strServerIP, int intServerPort, ProtocolType enumProtocolType)
		{	
			// Stays empty only if an exception occurs first. In that case the outer catch throws
			// before the URL is used.
			string strAdminUrl = "";
			
			try
			{
				switch(enumProtocolType)
				{
					case ProtocolType.HTTP:
						try
						{
							// The URL is the HTTP tag, then the host, a colon constant, the port
							// and the service path. For example, port 8085 is appended as the text
							// "8085".
							strAdminUrl = utility.GetConstant("HTTP_TAG") + strServerIP + utility.GetConstant("COLON") 
								+ intServerPort.ToString() + utility.GetConstant("SERVICE_PATH");
							intProtocolType = ProtocolType.HTTP;
							channel = new HttpChannel();
							// RegisterChannel throws when a channel of the same kind is already
							// registered in this application domain. That can happen when a second
							// client is created in the same process, and the catch below handles
							// it.
							ChannelServices.RegisterChannel(channel);
						}
						catch(Exception)
						{
							// Unregisters every channel in the application domain, not just those
							// made by this class, and then registers a fresh one. Any other
							// GroupChatClient in the same process loses its channel at this point.
							// If this second registration also fails, the outer catch wraps the
							// error.
							removeAllRegisteredChannels();
							channel = new HttpChannel();
							ChannelServices.RegisterChannel(channel);
						}
						
						break;
					case ProtocolType.TCP:
						try
						{
							strAdminUrl = utility.GetConstant("TCP_TAG") + strServerIP + utility.GetConstant("COLON") 
								+ intServerPort.ToString() + utility.GetConstant("SERVICE_PATH");
							intProtocolType = ProtocolType.TCP;
							channel = new TcpChannel();
							ChannelServices.RegisterChannel(channel);
						}
						catch(Exception)
						{
							// This is the same recovery as the HTTP branch: all registered
							// channels are dropped before the TCP channel is registered again.
							removeAllRegisteredChannels();
							channel = new TcpChannel();
							ChannelServices.RegisterChannel(channel);
						}
						break;
					// Any value other than HTTP or TCP falls back to TCP. ProtocolUsed therefore
					// reports TCP, not the value that was passed in.
					default:
						try
						{
							strAdminUrl = utility.GetConstant("TCP_TAG") + strServerIP + utility.GetConstant("COLON") 
								+ intServerPort.ToString() + utility.GetConstant("SERVICE_PATH");
							intProtocolType = ProtocolType.TCP;
							channel = new TcpChannel();
							ChannelServices.RegisterChannel(channel);
						}
						catch(Exception)
						{
							// This is the same recovery as the TCP branch, used for the fallback
							// protocol.
							removeAllRegisteredChannels();
							channel = new TcpChannel();
							ChannelServices.RegisterChannel(channel);
						}
						break;
				}
			}
			catch(Exception e)
			{
				// Every failure while setting up the channel is rethrown as GroupChatException.
				// Only the message is kept, and the code comes from utility.GetExceptionCode.
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
			
			try
			{
				// Activator.GetObject only builds a proxy and does not contact the server. A wrong
				// host or port therefore surfaces on the first remote call, not here.
				objRemotePublicObject = (RemoteObject)Activator.GetObject(typeof(RemoteObject), strAdminUrl);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		
		/// <summary>
		/// Constructor for connecting to the Group Chat Service with TCP or HTTP protocol.
		/// </summary>
		/// <param name="objServerIP">IPAddress object representing the Group Chat Service.</param>
		/// <param name="intServerPort">Remoting port of the Group Chat Service.</param>
		/// <param name="enumProtocolType">Flag indicating if connection is TCP.</param>
		public GroupChatClient(IPAddress objServerIP, int intServerPort, ProtocolType enumProtocolType):this(objServerIP.ToString(), intServerPort, enumProtocolType)
		{			
		}
		
		#endregion

		#region destructor

		/// <summary>
		/// The finalizer releases only this instance's channel. Exceptions are swallowed because
		/// one escaping a finalizer would end the process, and the channel may already be gone
		/// after another instance called removeAllRegisteredChannels.
		/// </summary>
		~GroupChatClient()
		{
			try
			{
				unregisterChannel();
			}
			catch(Exception){}
		}
		
		/// <summary>
		/// Called only from the finalizer. It unregisters the single channel registered by this
		/// instance.
		/// </summary>
		private void unregisterChannel()
		{
			ChannelServices.UnregisterChannel(channel);
		}
		#endregion
		
		/// <summary>
		/// Takes a snapshot of RegisteredChannels before unregistering, so the array being walked
		/// does not change during the loop.
		/// </summary>
		private void removeAllRegisteredChannels()
		{
			IChannel[] chnRegistered = ChannelServices.RegisteredChannels;
			foreach(IChannel chnChannel in chnRegistered)
			{
				ChannelServices.UnregisterChannel(chnChannel);
			}
		}
		
		#region Remote Service Operations

		/// <summary>
		/// Retrieves the list of Group Chat rooms.
		/// </summary>
		/// <returns>ArrayList object containing the list of Group Chat rooms</returns>
		public ArrayList getRoomList()
		{
			try
			{
				ArrayList alist = objRemotePublicObject.getRoomList();

				if(alist==null)
				{
					// The remote side signals failure with a null list. An empty list is a valid
					// result and is returned as is.
					throw new GroupChatException(utility.GetConstant("ERROR"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}		

		/// <summary>
		/// Retrieves a Group Chat room.
		/// </summary>
		/// <param name="strRoomName">Name identifying the Group Chat room.</param>
		/// <returns>An ArrayList of strings</returns>
		public ArrayList getRoom(String strRoomName)
		{
			try
			{
				// A null or empty room name returns null without calling the server. Callers must
				// handle a null result here as well as an exception.
				if((strRoomName==null)||(strRoomName==""))
				{
					return null;
				}

				ArrayList alist = objRemotePublicObject.getRoom(strRoomName);

				if(alist==null)
				{
					// The GroupChatException thrown here is caught just below and wrapped again.
					// The caller still receives a GroupChatException carrying this message.
					throw new GroupChatException(utility.GetConstant("NO_ROOM_INFO"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}		

		/// <summary>
		/// Retrieves the list of Group Chat users.
		/// </summary>
		/// <returns>ArrayList object containing the list of Group Chat users</returns>
		public ArrayList getUsers()
		{
			try
			{
				ArrayList alist = objRemotePublicObject.getUsers();
				
				if(alist==null)
				{
					throw new GroupChatException(utility.GetConstant("ERROR"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}	

		/// <summary>
		/// Retrieves the total number of occupants in all active Group Chat rooms.
		/// </summary>
		/// <returns>Integer representing the total number occupants in all chatrooms.</returns>
		public int getAllOccupants()
		{
			try
			{
				int noccupants = objRemotePublicObject.getAllOccupants();

				// The server uses -1 as its failure value. Zero occupants is a valid count and is
				// returned.
				if(noccupants==-1)
				{
					throw new GroupChatException(utility.GetConstant("ERROR_ACTIVE_OCCUPANTS"), utility.GetExceptionCode());
				}
				else
				{
					return noccupants;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Retrieves the total number of occupants in a given Group Chat room.
		/// </summary>
		/// <param name="strRoomName">Name identifying the Group Chat room.</param>
		/// <returns>Integer representing the total number occupants in the chatroom.</returns>
		public int getOccupants(String strRoomName)
		{
			try
			{
				// Unlike getRoom, this does not check the name locally. A null or empty name is
				// sent to the server as is.
				int noccupants = objRemotePublicObject.getOccupants(strRoomName);

				if(noccupants==-1)
				{
					throw new GroupChatException(utility.GetConstant("ERROR_ROOM_OCCUPANTS"), utility.GetExceptionCode());
				}
				else
				{
					return noccupants;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Adds a Group Chat user.
		/// </summary>
		/// <param name="strUserName">Name identifying the user.</param>
		/// <param name="strPassword">Password of the user.</param>
		/// <param name="strAffiliation">Affiliation of the user (default, ban, or contactlist)</param>
		public void addUser(string strUserName, string strPassword, string strAffiliation)
		{
			try
			{
				// All arguments are passed through unchecked. Any validation, including of the
				// affiliation text, happens on the server, and its errors arrive wrapped in
				// GroupChatException.
				objRemotePublicObject.addUser(strUserName, strPassword, strAffiliation);
			
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gives a user operator status in the Group Chat Service..
		/// </summary>
		/// <param name="strUserName">Name identifying the user.</param>
		public void setOperatorStatus(string strUserName)
		{
			try
			{
				objRemotePublicObject.setOperatorStatus(strUserName);
			
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Removes operator status from a user.
		/// </summary>
		/// <param name="strUserName">Name identifying the user.</param>
		public void deleteOperatorStatus(string strUserName)
		{
			try
			{
				objRemotePublicObject.deleteOperatorStatus(strUserName);
				
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Adds contact list relationship between two users.
		/// </summary>
		/// <param name="strUserName1">Name identifying the user.</param>
		/// <param name="strUserName2">Name identifying the contact.</param>
		public void addContactListRelation(string strUserName1, string strUserName2)
		{
			try
			{
				// The order of the two names is kept as given. The first is the user and the
				// second is the contact.
				objRemotePublicObject.addContactListRelation(strUserName1, strUserName2);

			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Deletes contact list relationship between two users.
		/// </summary>
		/// <param name="strUserName1">Name identifying the user.</param>
		/// <param name="strUserName2">Name identifying the contact.</param>		
		public void deleteContactListRelation(string strUserName1, string strUserName2)
		{
			try
			{
				objRemotePublicObject.deleteContactListRelation(strUserName1, strUserName2);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Deletes user from database.
		/// </summary>
		/// <param name="strUserName">Name identifying the user.</param>
		public void deleteUser(string strUserName)
		{
			try
			{
				objRemotePublicObject.deleteUser(strUserName);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets avatar url for a user.
		/// </summary>
		/// <param name="strUserName">Name identifying the user.</param>
		/// <param name="strAvatarUrl">Url pointing to the avatar.</param>		
		/// <param name="intMimeType">MIME type (1==jpeg, 2==gif, 3==png).</param>
		public void setAvatar(string strUserName, string strAvatarUrl, int intMimeType)
		{
			try
			{
				// The MIME type is sent as the raw integer (1 jpeg, 2 gif, 3 png). This method
				// does not check the range.
				objRemotePublicObject.setAvatar(strUserName, strAvatarUrl, intMimeType);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Adds a Group Chat room.
		/// </summary>
		/// <param name="objRoom">GCRoom object containing room attributes.</param>
		public void addRoom(GCRoom objRoom)
		{
			try
			{
				// The GCRoom object is passed to the server by the remoting layer, not held as a
				// local reference.
				objRemotePublicObject.addRoom(objRoom);

			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Changes a Group Chat room.
		/// </summary>
		/// <param name="objRoom">GCRoom object containing room attributes.</param>
		public void changeRoom(GCRoom objRoom)
		{
			try
			{
				objRemotePublicObject.changeRoom(objRoom);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Deletes a Group Chat room.
		/// </summary>
		/// <param name="strRoomName">Name identifying group chat.</param>
		public void deleteRoom(string strRoomName)
		{
			try
			{
				objRemotePublicObject.deleteRoom(strRoomName);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Returns a list of user affiliations (member, admin, outcast).
		/// </summary>
		/// <param name="strRoomName">Name identifying group chat.</param>
		/// <returns>Arraylist object containing descriptions of user affiliations.</returns>
		public ArrayList getRoomAffiliation(string strRoomName)
		{
			try
			{
				// A null list from the server means no affiliation data, and it is turned into an
				// exception. An empty list is returned.
				ArrayList alist = objRemotePublicObject.getRoomAffiliation(strRoomName);

				if(alist==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_USER_AFFILIATION"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}	
		}

		/// <summary>
		/// Returns paged user list with a limited number of records per page.
		/// </summary>
		/// <param name="intNumberOfRecords">Number of user list records per page.</param>
		/// <param name="intPosition">Index of record to retrieve.</param>
		/// <returns>Arraylist object containing user list retrieved.</returns>
		public ArrayList getUserPagingInfo(int intNumberOfRecords, int intPosition)
		{
			try
			{
				// The record count and position are passed through without checks, so zero or
				// negative values reach the server unchanged.
				ArrayList alist = objRemotePublicObject.getUserPagingInfo(intNumberOfRecords, intPosition);

				if(alist==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_USER_AFFILIATION"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}	
		}

		/// <summary>
		/// Returns paged user list with a limited number of records per page.
		/// </summary>
		/// <param name="intNumberOfRecords">Number of user list records per page.</param>
		/// <param name="intPosition">Index of record to retrieve.</param>
		/// <returns>Arraylist object containing user list retrieved.</returns>
		public ArrayList getUserPaging(int intNumberOfRecords, int intPosition)
		{
			try
			{
				ArrayList alist = objRemotePublicObject.getUserPaging(intNumberOfRecords, intPosition);

				if(alist==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_USER_AFFILIATION"), utility.GetExceptionCode());
				}
				else
				{
					return alist;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}	
		}

		/// <summary>
		/// Sets user affiliation for room.
		/// </summary>
		/// <param name="strRoomName">Name identifying group chat.</param>
		/// <param name="strJidBare">Jid bare of the chat user.</param>
		/// <param name="intAffiliation">Affiliation type (4=member, 3=admin, 0=outcast).</param>		
		/// <param name="intDeleteOption">Delete option flag (1 removed user from list, 0 doesn't).</param>
		public void setRoomAffiliation(string strRoomName, string strJidBare, int intAffiliation, int intDeleteOption)
		{
			try
			{
				// Affiliation codes are 4 member, 3 admin and 0 outcast. The delete flag is 1 to
				// remove the user from the list and 0 to keep it. Neither value is checked here.
				objRemotePublicObject.setRoomAffiliation(strRoomName, strJidBare, intAffiliation, intDeleteOption);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gets the jabber server port which is required for connecting to the Group Chat Service through TCP/IP.
		/// </summary>
		/// <returns>Jabber server port.</returns>
		public int getJabberServerPort()
		{
			try
			{
				int intServerPort = objRemotePublicObject.getJabberServerPort();

				// A port of -1 means the server could not supply one. Any other value, including
				// zero, is returned.
				if(intServerPort==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_JABBER_SERVER_PORT"), utility.GetExceptionCode());
				}
				else
				{
					return intServerPort;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}
		
		/// <summary>
		/// Returns the host the jabber server is reached on. Only an empty string is treated as
		/// missing, and a null from the server is returned to the caller unchanged.
		/// </summary>
		public string getJabberServerHost()
		{
			try
			{
				String addr = objRemotePublicObject.getJabberServerHost();

				if(addr == "")
				{
					throw new GroupChatException(utility.GetConstant("NO_JABBER_SERVER_HOST"), utility.GetExceptionCode());
				}
				else
				{
					return addr;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}
		
		/// <summary>
		/// Returns the JID domain. As with the host, only an empty string raises an exception and
		/// null passes through.
		/// </summary>
		public string getJidDomain()
		{
			try
			{
				String jidDomain = objRemotePublicObject.getJidDomain();

				if(jidDomain == "")
				{
					throw new GroupChatException(utility.GetConstant("NO_JABBER_SERVER_HOST"), utility.GetExceptionCode());
				}
				else
				{
					return jidDomain;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}

		/// <summary>
		/// Sends the new JID domain to the server without a local check.
		/// </summary>
		public void setJidDomain(String strJidDomain)
		{
			try
			{
				objRemotePublicObject.setJidDomain(strJidDomain);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		
		
		/// <summary>
		/// Gets license validation flag.
		/// </summary>
		public bool isValidProductKey(string isValidProductKey)
		{
			try
			{
				// The key is checked on the server. This method only forwards the result, and a
				// remote failure becomes GroupChatException rather than false.
				return objRemotePublicObject.isValidProductKey(isValidProductKey);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}


		/// <summary>
		/// Used for explicity restarting the Group Chat service if a configuration change
		/// requires the service to be restarted.
		/// </summary>
		public void forceServiceRestart()
		{
			try
			{
				// This restarts the remote service. Calls made while it restarts may fail, and
				// each such failure arrives as GroupChatException.
				objRemotePublicObject.forceServiceRestart();
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}

		/// <summary>
		/// Gets the user list mode for the Group Chat.
		/// </summary>
		/// <returns>Type of user list mode.</returns>
		public string getUserListMode()
		{
			try
			{
				string usermodetype = objRemotePublicObject.getUserListMode();

				// Null means the mode is unavailable. Any string, including an empty one, is
				// returned as is.
				if(usermodetype==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_USER_LIST_MODE"), utility.GetExceptionCode());
				}
				else
				{
					return usermodetype;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		/// <summary>
		/// Sets the user list mode.
		/// </summary>
		/// <param name="strUserListMode">Type of user list mode.</param>
		public void setUserListMode(string strUserListMode)
		{
			try
			{
				objRemotePublicObject.setUserListMode(strUserListMode);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		/// <summary>
		/// Gets the authentication type.
		/// </summary>
		/// <returns>Type of authentication.</returns>
		public string getAuthType()
		{
			try
			{
				string authtype = objRemotePublicObject.getAuthType();

				// Null means the authentication type is unavailable. An empty string is returned
				// unchanged.
				if(authtype==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_AUTH_TYPE"), utility.GetExceptionCode());
				}
				else
				{
					return authtype;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		/// <summary>
		/// Sets the authentication type.
		/// </summary>
		/// <param name="strAuthType">Type of authentication.</param>
		public void setAuthType(string strAuthType)
		{
			try
			{
				objRemotePublicObject.setAuthType(strAuthType);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets the URL used for external authentication. It is forwarded without a local check.
		/// </summary>
		public void setExternalAuthURL(string strAuthURL)
		{
			try
			{
				objRemotePublicObject.setExternalAuthURL(strAuthURL);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Unlike most getters here, any value is returned, including null or empty.
		/// </summary>
		public string getExternalAuthURL()
		{
			try
			{
				return objRemotePublicObject.getExternalAuthURL();
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets the URL used for external avatars. It is forwarded without a local check.
		/// </summary>
		public void setExternalAvatarURL(string strAvatarURL)
		{
			try
			{
				objRemotePublicObject.setExternalAvatarURL(strAvatarURL);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}
		
		/// <summary>
		/// Any value is returned, including null or empty.
		/// </summary>
		public string getExternalAvatarURL()
		{
			try
			{
				return objRemotePublicObject.getExternalAvatarURL();
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gets authentication timeout interval.
		/// </summary>
		/// <returns>Authentication timeout in seconds.</returns>
		public int getAuthTimeout()
		{
			try
			{
				int authtimeout = objRemotePublicObject.getAuthTimeout();

				// A timeout of -1 is the failure value. Zero is returned as a valid setting.
				if(authtimeout==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_AUTH_TIMEOUT"), utility.GetExceptionCode());
				}
				else
				{
					return authtimeout;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gets reported message history.
		/// </summary>
		/// <returns>Number of chat messages to be displayed during room entry.</returns>
		public int getMessageHistory()
		{
			try
			{
			
				int msghistory = objRemotePublicObject.getMessageHistory();

				// A history of -1 is the failure value. Zero is returned as a valid setting.
				if(msghistory==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_MESSAGE_HISTORY"), utility.GetExceptionCode());
				}
				else
				{
					return msghistory;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gets reported message time out.
		/// </summary>
		/// <returns>Number of time in minutes the client should keep old inactive sessions.</returns>
		public int getMessageTimeOut()
		{
			try
			{
			
				int msgtimeout = objRemotePublicObject.getMessageTimeOut();

				// A timeout of -1 is the failure value. Zero is returned as a valid setting.
				if(msgtimeout==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_MESSAGE_TIMEOUT"), utility.GetExceptionCode());
				}
				else
				{
					return msgtimeout;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}

		/// <summary>
		/// Sets authentication timeout interval.
		/// </summary>
		/// <param name="intTimeout">Authentication timeout in seconds.</param>
		public void setAuthTimeout(int intTimeout)
		{
			try
			{
				// The value is in seconds. It is not range checked here.
				objRemotePublicObject.setAuthTimeout(intTimeout);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets message history.
		/// </summary>
		/// <param name="intMessageHistory">Number of chat messages to be displayed during room entry.</param>
		public void setMessageHistory(int intMessageHistory)
		{
			try
			{
				// The message count is not range checked here.
				objRemotePublicObject.setMessageHistory(intMessageHistory);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets message time out.
		/// </summary>
		/// <param name="intMessageTimeOut">Number of time in minutes the client should keep old inactive sessions.</param>
		public void setMessageTimeOut(int intMessageTimeOut)
		{
			try
			{
				// The value is in minutes, per the summary above. It is not range checked here.
				objRemotePublicObject.setMessageTimeOut(intMessageTimeOut);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Gets chatroom idle timeout.
		/// </summary>
		/// <returns>Chatroom idle timeout in seconds.</returns>
		public int getIdleTimeout()
		{
			try
			{
				int idletimeout = objRemotePublicObject.getIdleTimeout();

				// An idle timeout of -1 is the failure value. Zero is returned as a valid setting.
				if(idletimeout==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_IDLE_TIMEOUT"), utility.GetExceptionCode());
				}
				else
				{
					return idletimeout;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets chatroom idle timeout.
		/// </summary>
		/// <param name="intIdleTimeout">Chatroom idle timeout in seconds.</param>
		public void setIdleTimeout(int intIdleTimeout)
		{
			try
			{
				// The value is in seconds. It is not range checked here.
				objRemotePublicObject.setIdleTimeout(intIdleTimeout);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Returns flag indicating if fallback is allowed for authentication.
		/// </summary>
		/// <returns>flag indicating if fallback is allowed for authentication.</returns>
		public bool isAuthFallbackAllowed()
		{
			// This call is not wrapped in try/catch. Remoting errors reach the caller as their
			// original exception type, not as GroupChatException.
			bool bol = objRemotePublicObject.isAuthFallbackAllowed();

			return bol;
		}

		/// <summary>
		/// Sets flag indicating if fallback is allowed for authentication.
		/// </summary>
		/// <param name="bolValue">flag indicating if fallback is allowed (boolean).</param>
		public void allowAuthFallback(bool bolValue)
		{
			try
			{
				objRemotePublicObject.allowAuthFallback(bolValue);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}

		/// <summary>
		/// Returns flag indicating if external avatars are allowed.
		/// </summary>
		/// <returns>flag indicating if external avatars are allowed.</returns>
		public bool isExternalAvatarsAllowed()
		{
			// This call is not wrapped in try/catch, so remote errors propagate unwrapped.
			bool bol = objRemotePublicObject.isExternalAvatarsAllowed();

			return bol;
		}

		/// <summary>
		/// Sets flag indicating if external avatars are allowed.
		/// </summary>
		/// <param name="bolValue">flag indicating if external avatars are allowed (boolean).</param>
		public void allowExternalAvatars(bool bolValue)
		{
			try
			{
				objRemotePublicObject.allowExternalAvatars(bolValue);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}
		
		/// <summary>
		/// Returns flag indicating if S2S is allowed.
		/// </summary>
		/// <returns>flag indicating if S2S is allowed.</returns>
		public bool isS2SAllowed()
		{
			// This call is not wrapped in try/catch, so remote errors propagate unwrapped.
			bool bol = objRemotePublicObject.isS2SAllowed();

			return bol;
		}

		/// <summary>
		/// Sets flag indicating if S2S is allowed.
		/// </summary>
		/// <param name="bolValue">flag indicating if S2S is allowed (boolean).</param>
		public void allowS2S(bool bolValue)
		{
			try
			{
				objRemotePublicObject.allowS2S(bolValue);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}
		
		/// <summary>
		/// Returns flag indicating if external xmpp client is allowed.
		/// </summary>
		/// <returns>flag indicating if external xmpp client is allowed.</returns>
		public bool isForeignClientAllowed()
		{
			// This call is not wrapped in try/catch, so remote errors propagate unwrapped.
			bool bol = objRemotePublicObject.isForeignClientAllowed();

			return bol;
		}

		/// <summary>
		/// Sets flag indicating if external xmpp client is allowed.
		/// </summary>
		/// <param name="bolValue">flag indicating if external xmpp client is allowed (boolean).</param>
		public void allowForeignClient(bool bolValue)
		{
			try
			{
				objRemotePublicObject.allowForeignClient(bolValue);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}			
		}

		/// <summary>
		/// Gets S2S port.
		/// </summary>
		/// <returns>S2S port.</returns>
		public int getS2SPort()
		{
			try
			{
				int intServerPort = objRemotePublicObject.getS2SPort();

				// A port of -1 is the failure value. Any other value is returned.
				if(intServerPort==-1)
				{
					throw new GroupChatException(utility.GetConstant("NO_S2S_PORT"), utility.GetExceptionCode());
				}
				else
				{
					return intServerPort;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Sets the S2S port number.
		/// </summary>
		/// <param name="intS2SPort">S2S port.</param>
		public void setS2SPort(int intS2SPort)
		{
			try
			{
				// The port number is not range checked here.
				objRemotePublicObject.setS2SPort(intS2SPort);
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Retrieves chat data from database with a limited number of records per request.
		/// </summary>
		/// <param name="intNumberOfRecords">Number of chat records requested.</param>
		/// <param name="intPosition">Index of record to retrieve.</param>
		/// <param name="FromDate">Object containing the initial date to query.</param>
		/// <param name="ToDate">Object containing the final date to query.</param>
		/// <param name="FromTime">Object containing the initial time to query.</param>
		/// <param name="ToTime">Object containing the final time to query.</param>
		/// <param name="strJidOrNick">Jid or nick name of user for query.</param>
		/// <param name="bolJid">Flag indicating if user name is jid (true=jid, false=nick).</param>
		/// <param name="strRoomName">Name of chat room in which the chat occurred.</param>
		/// <param name="strBodyContent">Portion of the chat message displayed in log.</param>
		/// <returns>Dataset object containing resulting rows from database query.</returns>
		public DataSet getChatLog(int intNumberOfRecords, int intPosition, DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			try
			{
				
				// Dates and times are passed as separate DateTime values, and the server decides
				// how they combine. bolJid selects whether strJidOrNick is matched as a jid or as
				// a nick.
				DataSet dschatlog = objRemotePublicObject.getChatLog(intNumberOfRecords, intPosition, FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);	

				// A null DataSet means the query failed. A DataSet with no rows is returned as a
				// valid empty result.
				if(dschatlog==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_CHAT_LOG"), utility.GetExceptionCode());
				}
				else
				{
					return dschatlog;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		/// <summary>
		/// Retrieves all chat data from database.
		/// </summary>
		/// <param name="FromDate">Object containing the initial date to query.</param>
		/// <param name="ToDate">Object containing the final date to query.</param>
		/// <param name="FromTime">Object containing the initial time to query.</param>
		/// <param name="ToTime">Object containing the final time to query.</param>
		/// <param name="strJidOrNick">Jid or nick name of user for query.</param>
		/// <param name="bolJid">Flag indicating if user name is jid (true=jid, false=nick).</param>
		/// <param name="strRoomName">Name of chat room in which the chat occurred.</param>
		/// <param name="strBodyContent">Portion of the chat message displayed in log.</param>
		public DataSet getChatLogAll(DateTime FromDate, DateTime ToDate, DateTime FromTime, DateTime ToTime, string strJidOrNick, bool bolJid, string strRoomName, string strBodyContent)
		{
			try
			{
				
				// This is the same query as getChatLog but without paging, so every matching row
				// is sent over the channel in one DataSet.
				DataSet dschatlog = objRemotePublicObject.getChatLogAll(FromDate, ToDate, FromTime, ToTime, strJidOrNick, bolJid, strRoomName, strBodyContent);	

				// A null DataSet means the query failed. An empty result is returned.
				if(dschatlog==null)
				{
					throw new GroupChatException(utility.GetConstant("NO_CHAT_LOG"), utility.GetExceptionCode());
				}
				else
				{
					return dschatlog;
				}
			}
			catch(Exception e)
			{
				throw new GroupChatException(e.Message, utility.GetExceptionCode());
			}
		}

		#endregion
	}
}
