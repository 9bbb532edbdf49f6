/*
 * Keeps one binary-input configuration as thirteen public value fields covering port, mode,
 * target, level, scene, switching, timing and addressing settings. The class has no logic of its
 * own. It is only duplicated: CopyTo copies it into a fresh instance, CopyFrom copies onto an
 * existing instance, and the copy constructor simply routes through CopyFrom.
 */
namespace QuameTix.Protocols.DALI
{
    public class DaliBinaryInput
    {
        public int index;
        public int portIndex;
        public DaliBiMode workingMode;
        public DaliBiTarget targetMode;
        public double level;
        public int scene;
        public DaliBiSwitchMode switchMode;
        public bool cyclicSending;
        public int cyclicTime;
        public int time;
        public DaliBiDimmerMode dimmerMode;
        public int shortAddress;
        public int groupIndex;

        /// <summary>
        /// Takes no target despite its name: it builds and returns a new instance holding all
        /// thirteen fields and leaves this one untouched.
        /// </summary>
        public DaliBinaryInput CopyTo()
        {
            return new DaliBinaryInput
            {
                workingMode = this.workingMode,
                time = this.time,
                targetMode = this.targetMode,
                switchMode = this.switchMode,
                shortAddress = this.shortAddress,
                scene = this.scene,
                portIndex = this.portIndex,
                cyclicSending = this.cyclicSending,
                cyclicTime = this.cyclicTime,
                dimmerMode = this.dimmerMode,
                groupIndex = this.groupIndex,
                index = this.index,
                level = this.level
            };
        }

        /// <summary>
        /// Overwrites all thirteen fields of this instance in place; a null argument throws
        /// NullReferenceException on the first read.
        /// </summary>
        public void CopyFrom(DaliBinaryInput baseObject)
        {
            this.cyclicSending = baseObject.cyclicSending;
            this.cyclicTime = baseObject.cyclicTime;
            this.dimmerMode = baseObject.dimmerMode;
            this.groupIndex = baseObject.groupIndex;
            this.index = baseObject.index;
            this.level = baseObject.level;
            this.portIndex = baseObject.portIndex;
            this.scene = baseObject.scene;
            this.shortAddress = baseObject.shortAddress;
            this.switchMode = baseObject.switchMode;
            this.targetMode = baseObject.targetMode;
            this.time = baseObject.time;
            this.workingMode = baseObject.workingMode;

        }
        public DaliBinaryInput(DaliBinaryInput baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliBinaryInput()
        {
        }

    }
}
