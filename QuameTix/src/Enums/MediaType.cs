/*
 * Names two media, MSTP and IP, numbered 0 and 1 by order.
 */
namespace QuameTix
{
    public enum MediaType
    {
        MSTP,
        IP
    }
}
