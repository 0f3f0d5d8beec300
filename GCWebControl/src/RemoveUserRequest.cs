/*
 * Request body for removeUser, holding a single qualified Username element that the service
 * lowercases before calling the client's deleteUser.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for RemoveUserRequest.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/RemoveUserRequestMessage.xsd")]
	public class RemoveUserRequest
	{
		/// <summary>
		/// A missing element leaves this null, which fails the request through the service's catch
		/// block.
		/// </summary>
		private string strUsername;
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string Username
		{
			get
			{
				return this.strUsername;
			}
			set
			{
				this.strUsername = value;
			}
		}
	}
}
