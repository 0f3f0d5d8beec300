namespace de.obtatra.groupchat.socketserver
{
    // adds support for a duo hashtable

    public enum DuoHashtableType
    {
        UserName,
        SocketHash
    }
}
