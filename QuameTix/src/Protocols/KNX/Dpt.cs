/*
 * Holds a short value with a description. CopyTo returns a new instance with both fields; CopyFrom
 * and the copying constructor overwrite this instance from another one.
 */
namespace QuameTix.Protocols.KNX
{
    public class Dpt
    {
        public short value;
        public string description;

        public Dpt CopyTo()
        {
            return new Dpt { 
                description = this.description, value = this.value 
            };
        }

        public void CopyFrom(Dpt baseObject)
        {
            this.description = baseObject.description;
            this.value = baseObject.value;
        }

        public Dpt(Dpt baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public Dpt()
        {
        }
    }
}
