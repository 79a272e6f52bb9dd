/*
 * Plain containers for the results of friend-related calls. Fields map by name, except in
 * JobDoneResult, whose properties use JSON attributes. The friend and message list results carry
 * an offset and a total next to the data. NullResult has no members.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using System.Collections.Generic;

    using GalsaNia.Quatatia.User;

    using Newtonsoft.Json;

    public class GetBuddiesResult
    {
        public List<Buddy> friends;
    }

    public class GetFriendSuggestionsResult
    {
        public List<VOFriendSuggestion> data;
    }

    public class GetFriendsResult
    {
        public int offset;
        public int total;
        public int friend_jobs;

        public List<VOFriend> data;
    }

    public class GetMessagesResult
    {
        /// <summary>
        /// Next to the paging fields, the inbox result also reports whether the inbox is enabled.
        /// </summary>
        public bool InboxEnabled;

        public int Offset;
        public int Total;

        public List<VOMessage> Data;
    }

    public class GetOutboxMessagesResult
    {
        public int Offset;
        public int Total;

        public List<VOMessage> Data;
    }

    public class JobDoneResult
    {
        [JsonProperty("jobs_open")]
        public int JobsOpen { get; set; }

        [JsonProperty("jobs_done")]
        public int JobsDone { get; set; }

        [JsonProperty("granted_xp")]
        public ReceivedXp GrantedXp { get; set; }
    }

    public class NullResult
    {
    }

    public class SendInviteMailResult
    {
        public string email;
        public string state;
    }

    public class UpdateFriendNoteResult
    {
        public int id;
        public string note;
    }
}
