/*
 * One star log record as plain fields: a jobs_done count, a date and the jobs_done_player flag.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using System;

    public class VOFriendStarLogEntry
    {
        public int jobs_done;

        public DateTime date;

        public bool jobs_done_player;
    }
}
