/*
 * Holds the short address, type and random address of one entry. CopyTo copies all three into a
 * new instance and CopyFrom copies them onto this one.
 */
namespace QuameTix.Protocols.DALI
{
    public class DaliScannedEcg
    {
        public int shortAddr;
        public DaliTypeEcg type;
        public int randomAddr;
        
        public DaliScannedEcg CopyTo()
        {
            return new DaliScannedEcg
            {
                shortAddr = this.shortAddr,
                type = this.type,
                randomAddr = this.randomAddr
            };
        }

        /// <summary>
        /// Throws on a null argument; the copy constructor inherits that behaviour.
        /// </summary>
        public void CopyFrom(DaliScannedEcg baseObject)
        {
            this.randomAddr = baseObject.randomAddr;
            this.shortAddr = baseObject.shortAddr;
            this.type = baseObject.type;

        }

        public DaliScannedEcg(DaliScannedEcg baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliScannedEcg()
        {
        }
    }
}
