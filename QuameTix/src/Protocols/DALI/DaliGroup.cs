/*
 * Holds one group's index, description, enabled flag and port. CopyTo returns a new instance and
 * CopyFrom overwrites this one; all four fields are copied and nothing is validated.
 */
namespace QuameTix.Protocols.DALI
{
    public class DaliGroup
    {
        public int index;
        public string description;
        public bool enabled;
        public DaliPortType port;
        
        public DaliGroup CopyTo()
        {
            return new DaliGroup
            {
                port = this.port,
                index = this.index,
                enabled = this.enabled,
                description = this.description
            };
        }

        /// <summary>
        /// A null baseObject throws NullReferenceException, which the copy constructor passes on.
        /// </summary>
        public void CopyFrom(DaliGroup baseObject)
        {
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
            this.index = baseObject.index;
            this.port = baseObject.port;
        }

        public DaliGroup(DaliGroup baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliGroup()
        {
        }
    }
}
