/*
 * Result of a note update: the record id and its new note text.
 */
namespace GalsaNia.Quatatia.Modules.Friends.Backend
{
    public class UpdateNoteResult
    {
        public int Id { get; set; }

        public string Note { get; set; }
    }
}
