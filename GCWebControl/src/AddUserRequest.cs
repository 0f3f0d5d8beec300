/*
 * Request body for addUser, carrying user name, password and affiliation as qualified XML
 * elements. The service lowercases only Username and passes Password and Affiliation to the group
 * chat client unchanged.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for AddUserRequest.
	/// </summary>
	/// 
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/AddUserRequestMessage.xsd")]
	public class AddUserRequest
	{
		/// <summary>
		/// A null Username makes the service's ToLower call throw, so the request ends as a failed
		/// AddUserResponse rather than an unhandled fault.
		/// </summary>
		private string strUsername;
		private string strPassword;
		private string strAffiliation;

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
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string Password
		{
			get
			{
				return this.strPassword;
			}
			set
			{
				this.strPassword = value;
			}
		}
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string Affiliation
		{
			get
			{
				return this.strAffiliation;
			}
			set
			{
				this.strAffiliation = value;
			}
		}
	}
}
