/*
 * Defines a serializable exception that carries, next to the message and optional inner exception,
 * a string naming where the error arose, and saves and restores that string under one key so it
 * survives serialization.
 */
namespace de.obtatra.groupchat.server
{
	using System;
	using System.Runtime.Serialization;

	#region Exceptions
		
	[Serializable]
	public class GroupChatException : System.Exception
	{
		private string errorLocation;

		public GroupChatException()
		{
			// With no location given, the field holds the shared undefined marker rather than
			// null.
			errorLocation = GroupChatConstants.undefinedConstString;
		}

		public GroupChatException(string strErrorLocation)
		{
			errorLocation = strErrorLocation;
		}

		public GroupChatException(string message,string strErrorLocation) : base(message) 
		{
			errorLocation = strErrorLocation;
		}

		public GroupChatException (string message, string strErrorLocation, System.Exception inner) : base(message, inner)
		{
			errorLocation = strErrorLocation;
		}
		
		/// <summary>
		/// Serialization-Constructor
		/// </summary>
		protected GroupChatException ( 
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{
			// Reads the key that GetObjectData writes; GetString throws if the serialized data
			// lacks it.
			ErrorLocation = info.GetString(GroupChatConstants.errorLocationConstString);
		}

		/// <summary>
		/// Serialize 
		/// </summary>
		public override void GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			// This key must stay equal to the one the serialization constructor reads.
			info.AddValue(GroupChatConstants.errorLocationConstString, errorLocation, typeof(string));
			base.GetObjectData (info, context);
		}

		public string ErrorLocation
		{
			get
			{
				return errorLocation;
			}
			set
			{
				errorLocation = value;
			}
		}
	}

	#endregion
}
