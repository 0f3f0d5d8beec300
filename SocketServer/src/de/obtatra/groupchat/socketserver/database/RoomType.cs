namespace de.obtatra.groupchat.socketserver.database {
    // adds support for multiple room types

    public enum RoomType
    {
        /// <summary>
        /// Members are numbered from zero in declaration order, so reordering changes their integer
        /// values.
        /// </summary>
        Moderated,
        MembersOnly,
        Open,
        Disabled,
        Censored
    }
}
