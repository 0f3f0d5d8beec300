/*
 * Request body for setAvatar, holding a user name, an avatar URL and an integer MimeType. The
 * service lowercases only Username and passes the other two values to the group chat client as
 * received.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for SetAvatarRequest.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/SetAvatarRequestMessage.xsd")]
	public class SetAvatarRequest
	{
		private string strUsername;
		private string strAvatarUrl;
		/// <summary>
		/// The MimeType code is an int, so a missing element deserializes to 0 rather than null,
		/// and the service forwards the value unchanged.
		/// </summary>
		private int intMimeType;
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string AvatarUrl
		{
			get
			{
				return this.strAvatarUrl;
			}
			set
			{
				this.strAvatarUrl = value ;
			}
		}
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public int MimeType
		{
			get
			{
				return this.intMimeType;
			}
			set
			{
				this.intMimeType = value;
			}
		}
		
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
