/*
 * Direction, cycling mode and offset alignment (none, 16 or 32) of PRT data.
 */
namespace QuameTix.Protocols.PRT
{
    public enum PrtDirection
    {
        INPUT,
        OUTPUT,
    }

    public enum PrtCyclingMode
    {

        CYCLIC,
        ACYCLIC,
        NOT_DEFINED,
    }

    public enum PrtOffsetMode
    {
        NOT_ALIGNMENT,
        ALIGNMENT_16,
        ALIGNMENT_32
    }
}
