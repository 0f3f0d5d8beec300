/*
 * Publishes RemoteObject over a .NET Remoting TCP server channel built from the service settings,
 * and unregisters that channel again on stop.
 */
namespace de.obtatra.groupchat.server
{
	using System;
	using System.Collections;
	using System.Security.Permissions;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Tcp;

	public class GroupChatRemoting
	{
		/// <summary>
		/// Set only by the constructor, and only when the encryption setting matches; stopRemoting
		/// unregisters whatever it holds.
		/// </summary>
		TcpServerChannel chnRemoting;


		public GroupChatRemoting(Hashtable hshServiceSettings)
		{
			// Any other value of this setting, including a missing one, leaves no channel
			// registered and no service published.
			if ((string)hshServiceSettings[GroupChatConstants.RemotingEncryptionConstString] == GroupChatConstants.RemotingEncryptionStandardValues)
			{
				if (hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString] != null && (string)hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString] != "")
				{
					// security with encryption
					Hashtable props = new Hashtable ();
					// With a password, port and secret go in as channel properties, and the port
					// stays the raw setting string.
					props[GroupChatConstants.HashTableChannelNameString] = (string)hshServiceSettings[GroupChatConstants.RemotingPortConstString];
					props[GroupChatConstants.HashTableChannelSecretKeyString] = (string)hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString];

					chnRemoting = new TcpServerChannel(props, new BinaryServerFormatterSinkProvider());
					ChannelServices.RegisterChannel(chnRemoting);
				}
				else
				{
					// security without encryption
					chnRemoting = new TcpServerChannel(Convert.ToInt32((string)hshServiceSettings[GroupChatConstants.RemotingPortConstString]));
					ChannelServices.RegisterChannel(chnRemoting);
				}
			
				// register service on interface RemoteObject
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteObject), GroupChatConstants.RemotingURIConstString, WellKnownObjectMode.Singleton);
			}	
		}

		public void stopRemoting()
		{
			ChannelServices.UnregisterChannel(chnRemoting);
		}
	
	}

	
}
