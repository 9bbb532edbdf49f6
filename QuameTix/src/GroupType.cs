/*
 * Six group kinds numbered consecutively from zero, so an unset GroupType defaults to IC.
 */
namespace QuameTix
{
    public enum GroupType
    {
        IC = 0,
        LC = 1,
        FU = 2,
        BU = 3,
        WH = 4,
        CEH = 5,
    }
}
