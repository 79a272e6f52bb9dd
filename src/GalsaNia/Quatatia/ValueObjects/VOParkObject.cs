/*
 * Base record for anything placed on the park grid: an id, a cell position and a flip flag.
 * TemplateId is virtual and returns 0 unless a subclass overrides it.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using UnityEngine;

    public class VOParkObject : IVOParkObject
    {
        public VOParkObject ()
        {
        }

        public int id { get; set; }

        public int cell_x { get; set; }

        public int cell_y { get; set; }

        public virtual bool flipped { get; set; }

        public virtual int TemplateId {
            get { return 0; }
        }
    }
}
