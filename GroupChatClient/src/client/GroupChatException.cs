/*
 * An exception that carries an error location string next to the usual message and inner
 * exception, and keeps that location when serialized and restored.
 */
using System;

namespace de.obtatra.groupchat.client
{
	[Serializable()]
	public class GroupChatException : System.Exception
	{
		private string _errorLocation;

		public GroupChatException()
		{
			_errorLocation = "ChatClientException";
		}

		/// <summary>
		/// Only the location is set here, so the base exception keeps its default message.
		/// </summary>
		public GroupChatException(string strErrorLocation)
		{
			_errorLocation = strErrorLocation;
		}

		public GroupChatException(string message,string strErrorLocation) : base(message)
		{
			_errorLocation = strErrorLocation;
		}

		public GroupChatException(string message,string strErrorLocation,Exception inner) : base(message,inner)
		{
			_errorLocation = strErrorLocation;
		}

		protected GroupChatException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context) : base(info,context)
		{
			// Reads the value under the same key that GetObjectData writes, so renaming either key
			// alone loses the location on deserialization.
			ErrorLocation = info.GetString("_errorLocation");
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("_errorLocation", _errorLocation, typeof(System.String));
			base.GetObjectData(info,context);
		}

		public string ErrorLocation
		{
			get{return _errorLocation;}
			set{_errorLocation = value;}
		}
	}
}
