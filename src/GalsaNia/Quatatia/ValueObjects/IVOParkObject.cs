namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A placed park object: server id, anchor cell and flip state.
    /// </summary>
    public interface IVOParkObject
    {
        int id { get; set; }

        int cell_x { get; set; }

        int cell_y { get; set; }

        bool flipped { get; set; }

        int TemplateId { get; }
    }
}
