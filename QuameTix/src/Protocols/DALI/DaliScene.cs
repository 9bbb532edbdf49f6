/*
 * Holds a scene index, an integer percent and a port type for one scene entry. CopyTo returns a
 * new instance with all three values and CopyFrom overwrites this one with them.
 */
namespace QuameTix.Protocols.DALI
{
    public class DaliScene
    {
        public int sceneIndex;
        public int percent;
        public DaliPortType port;

        public DaliScene CopyTo()
        {
            return new DaliScene
            {
                sceneIndex = this.sceneIndex,
                port = this.port,
                percent = this.percent
            };
        }

        public void CopyFrom(DaliScene baseObject)
        {
            this.percent = baseObject.percent;
            this.port = baseObject.port;
            this.sceneIndex = baseObject.sceneIndex;
            
        }

        public DaliScene(DaliScene baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliScene()
        {
        }
    }
}
