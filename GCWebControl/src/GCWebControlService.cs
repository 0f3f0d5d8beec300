/*
 * Exposes group chat administration as document-literal SOAP operations: adding and removing
 * users, adding and deleting contact-list relations, setting an avatar and counting occupants.
 * Every operation follows the same path. It pre-builds a success reply, opens a new
 * GroupChatClient on the host and admin port held in Global with the remote admin protocol, and
 * forwards the request fields. Any exception becomes a reply with Success false and a message
 * naming the method, its arguments and the exception text, so callers see failures only through
 * that flag, never as SOAP faults. Calls share no state beyond the Global settings.
 */
using System;
using System.ComponentModel;

using System.Xml.Serialization;
using System.Web;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;



using de.obtatra.groupchat.client;


namespace de.obtatra.groupchat
{   
	/// <summary>
	/// The namespace and binding name set here appear in the generated service description. Every
	/// operation below is bound under GroupChatServiceBinding.
	/// </summary>
	[WebService(Namespace="http://www.chatadmin.example/gcwebcontrol/GCService.wsdl")]
	[WebServiceBinding(Name="GroupChatServiceBinding", Namespace="http://www.chatadmin.example/gcwebcontrol/GCService.wsdl")]
	
    public class GCWebControlService : System.Web.Services.WebService
    {

        /// <summary>
        /// InitializeComponent is empty, so construction does no work and opens no connections.
        /// </summary>
        public GCWebControlService()
        {
            InitializeComponent(); 
        }

		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
				
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
		    // components is never assigned here, so this stays null and only the base disposal
		    // runs.
		    if(disposing && components != null)
		    {
		        components.Dispose(); 
		    }
		    base.Dispose(disposing);
		}
		
		#endregion


        /// <summary>
        /// With Literal use and Bare parameter style, the AddUserRequest element is the whole SOAP
        /// body. The reply is written as a single AddUserResponseMessage element, with no wrapping
        /// method element.
        /// </summary>
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#addUser", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("AddUserResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/AddUserResponse.xsd")]
        public AddUserResponse addUser([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/AddUserRequest.xsd")] AddUserRequest objReq)
        {
			
			// Success is the default, so if the client call returns normally the reply is (true,
			// empty string).
			AddUserResponse objRes = new AddUserResponse(true, "");
			
			try
			{
				// A fresh client is created on every call from the Global host and port, and
				// nothing is cached between requests.
				GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
				// The user name is lowercased so that "Alice" and "alice" reach the client as the
				// same account; Password and Affiliation pass through as given.
				objClient.addUser(objReq.Username.ToLower(), objReq.Password, objReq.Affiliation);
			}
			catch(Exception ex)
			{
				// The null-conditional ?. lets the message be built even when Username is null,
				// the case that made ToLower throw in the first place. The exception text is
				// appended after "### Exception: ".
				objRes = new AddUserResponse(false, "An error occured in addUser(" + objReq.Username?.ToLower() + ", " + objReq.Password + ", " + objReq.Affiliation + ") method. ### Exception: " + ex.Message);
			}
			
			return objRes;
        }
        
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#removeUser", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("RemoveUserResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/RemoveUserResponseMessage.xsd")]
        public RemoveUserResponse removeUser([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/RemoveUserRequestMessage.xsd")] RemoveUserRequest objReq)
        {
	
			// Same pattern as addUser: the reply is assumed successful and replaced only if
			// deletion throws.
			RemoveUserResponse objRes = new RemoveUserResponse(true, "");
			
			try
			{
				GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
				// The removeUser operation maps to the client's deleteUser, using the lowercased
				// name.
				objClient.deleteUser(objReq.Username.ToLower());
			}
			catch(Exception ex)
			{
				objRes = new RemoveUserResponse(false, "An error occured in removeUser(" + objReq.Username?.ToLower() + ") method. ### Exception: " + ex.Message);
			}
			
			return objRes;
        }
		
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#addContactListRelation", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("AddContactListRelationResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/AddContactListRelationResponseMessage.xsd")]
        public AddContactListRelationResponse addContactListRelation([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/AddContactListRelationRequestMessage.xsd")] AddContactListRelationRequest objReq)
        {

			// The reply defaults to success and is replaced only in the catch block.
			AddContactListRelationResponse objRes = new AddContactListRelationResponse(true, "");
			
			try
			{
				GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
				// Both names are lowercased, and they are passed in request order, UserName1
				// first.
				objClient.addContactListRelation(objReq.UserName1.ToLower(), objReq.UserName2.ToLower());
			}
			catch(Exception ex)
			{
				// Both names are lowercased with ?. so a null name still yields a readable error
				// message.
				objRes = new AddContactListRelationResponse(false, "An error occured in addContactListRelation(" + objReq.UserName1?.ToLower() + ", " + objReq.UserName2?.ToLower() + ") method. ### Exception: " + ex.Message);
			}
			
			return objRes;
        }
		
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#deleteContactListRelation", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("DeleteContactListRelationResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/DeleteContactListRelationResponseMessage.xsd")]
        public DeleteContactListRelationResponse deleteContactListRelation([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/DeleteContactListRelationRequestMessage.xsd")] DeleteContactListRelationRequest objReq)
        {
			
			// Mirrors addContactListRelation, with the delete request and reply types.
			DeleteContactListRelationResponse objRes = new DeleteContactListRelationResponse(true, "");
			
			try
			{
				GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
				// Lowercasing here must match the add call, or a relation added as "Bob" could not
				// be removed as "bob".
				objClient.deleteContactListRelation(objReq.UserName1.ToLower(), objReq.UserName2.ToLower());
			}
			catch(Exception ex)
			{
				objRes = new DeleteContactListRelationResponse(false, "An error occured in deleteContactListRelation(" + objReq.UserName1?.ToLower() + ", " + objReq.UserName2?.ToLower() + ") method. ### Exception: " + ex.Message);
			}
			
			return objRes;
        }
        
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#setAvatar", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("SetAvatarResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/SetAvatarResponseMessage.xsd")]
        public SetAvatarResponse setAvatar([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/SetAvatarRequestMessage.xsd")] SetAvatarRequest objReq)
        {


			// The reply defaults to success, like the other operations.
			SetAvatarResponse objRes = new SetAvatarResponse(true, "");
			
			try
			{
				GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
				// Only Username is lowercased; AvatarUrl and the integer MimeType reach the client
				// unchanged.
				objClient.setAvatar(objReq.Username.ToLower(), objReq.AvatarUrl, objReq.MimeType);
			}
			catch(Exception ex)
			{
				// MimeType is an int, so its ToString cannot throw while the message is built.
				objRes = new SetAvatarResponse(false, "An error occured in setAvatar(" + objReq.Username?.ToLower() + ", " + objReq.AvatarUrl + ", " + objReq.MimeType.ToString() + ") method. ### Exception: " + ex.Message);
			}
			
			return objRes;
        }

        /// <summary>
        /// The response element name here starts with a lowercase "g", unlike the other operations'
        /// reply elements.
        /// </summary>
        [SoapDocumentMethod("norterex::GCWebControlServicePortType#getAllOccupants", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare), WebMethod][return: XmlElement("getAllOccupantsResponseMessage", Namespace="http://www.chatadmin.example/gcwebcontrol/GetAllOccupantsResponseMessage.xsd")]
        public GetAllOccupantsResponse getAllOccupants([XmlElement(Namespace="http://www.chatadmin.example/gcwebcontrol/GetAllOccupantsRequestMessage.xsd")] GetAllOccupantsRequest objReq)
        {


            // The two-argument constructor leaves Occupants at 0 until the client result is
            // assigned.
            GetAllOccupantsResponse objRes = new GetAllOccupantsResponse(true, "");

            try
            {
                GroupChatClient objClient = new GroupChatClient(Global.strGCHost, Global.intGCAdminPort, ProtocolType.REMOTE_ADMIN_PROTOCOL);
                // Occupants is set only when getAllOccupants returns. If it throws, the reply is
                // rebuilt and Occupants stays 0, so a caller must check Success to tell a failure
                // from an empty chat.
                objRes.Occupants = objClient.getAllOccupants();
            }
            catch (Exception ex)
            {
                objRes = new GetAllOccupantsResponse(false, "An error occured in getAllOccupants() method. ### Exception: " + ex.Message);
            }

            return objRes;
        }
    }
}
