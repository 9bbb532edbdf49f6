/*
 * Holds the stored configuration of one DALI control-gear entry: address, enable flag, level
 * limits, power-on and failure levels, fade settings, emergency and test timings, dimming curve,
 * plus lists of group numbers and DaliScene entries. CopyTo and CopyFrom transfer all thirty-one
 * fields, and the copy constructor delegates to CopyFrom. Both copies are shallow. The groups and
 * scenes lists are copied by reference, so a copy and its source share the same List objects.
 * Adding, removing or editing a scene through either one is seen by both. Independent lists need
 * new List instances after the copy.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.DALI
{
    public class DaliEcg
    {
        public int idx;
        public string description;
        public bool enabled;
        public DaliTypeEcg type;
        public int addr;
        public double minLevel;
        public double maxLevel;
        public bool powerDisabled;
        public double powerLevel;
        public bool failDisabled;
        public double failLevel;
        public DaliEcgFadeRate fadeRate;
        public DaliEcgFadeTime fadeTime;
        public DaliPortType portType;
        public double physicalMin;
        public int burnInTime;
        public bool autoBurnIn;
        public int prolongMinutes;
        public int weeksDurationTest;
        public int daysFunctionTest;
        public int toutExecutionTest;
        public bool testAvailable;
        public bool emLevelAvailable;
        public double emergencyLevel;
        public double minEmergencyLevel;
        public double maxEmergencyLevel;
        public DimmingCurve dimmingCurve;
        public int fadeTimeRange;
        public int minFastFadeTime;
        /// <summary>
        /// Null after the parameterless constructor, since nothing here allocates it; a list must
        /// be assigned before group numbers can be added.
        /// </summary>
        public List<int> groups;
        /// <summary>
        /// Also null until assigned; each DaliScene inside is shared with any copy made by CopyTo,
        /// CopyFrom or the copy constructor.
        /// </summary>
        public List<DaliScene> scenes;


        /// <summary>
        /// Returns a new DaliEcg whose value fields match this one and whose groups and scenes
        /// fields point at this instance's lists, not at new ones.
        /// </summary>
        public DaliEcg CopyTo()
        {
            return new DaliEcg
            {
                weeksDurationTest = this.weeksDurationTest,
                type = this.type,
                toutExecutionTest = this.toutExecutionTest,
                testAvailable = this.testAvailable,
                scenes = this.scenes,
                prolongMinutes = this.prolongMinutes,
                powerLevel = this.powerLevel,
                powerDisabled = this.powerDisabled,
                addr = this.addr,
                autoBurnIn = this.autoBurnIn,
                burnInTime = this.burnInTime,
                daysFunctionTest = this.daysFunctionTest,
                description = this.description,
                dimmingCurve = this.dimmingCurve,
                emergencyLevel = this.emergencyLevel,
                emLevelAvailable = this.emLevelAvailable,
                enabled = this.enabled,
                fadeRate = this.fadeRate,
                fadeTime = this.fadeTime,
                fadeTimeRange = this.fadeTimeRange,
                failDisabled = this.failDisabled,
                failLevel = this.failLevel,
                groups = this.groups,
                idx = this.idx,
                maxEmergencyLevel = this.maxEmergencyLevel,
                maxLevel = this.maxLevel,
                minEmergencyLevel = this.minEmergencyLevel,
                minFastFadeTime = this.minFastFadeTime,
                minLevel = this.minLevel,
                physicalMin = this.physicalMin,
                portType = this.portType
                
            };
        }

        /// <summary>
        /// Copies every field from baseObject onto this instance, replacing this instance's own
        /// list references with those of baseObject; a null baseObject throws on the first field
        /// read.
        /// </summary>
        public void CopyFrom(DaliEcg baseObject)
        {
            this.addr = baseObject.addr;
            this.autoBurnIn = baseObject.autoBurnIn;
            this.burnInTime = baseObject.burnInTime;
            this.daysFunctionTest = baseObject.daysFunctionTest;
            this.description = baseObject.description;
            this.dimmingCurve = baseObject.dimmingCurve;
            this.emergencyLevel = baseObject.emergencyLevel;
            this.emLevelAvailable = baseObject.emLevelAvailable;
            this.enabled = baseObject.enabled;
            this.fadeRate = baseObject.fadeRate;
            this.fadeTime = baseObject.fadeTime;
            this.fadeTimeRange = baseObject.fadeTimeRange;
            this.failDisabled = baseObject.failDisabled;
            this.failLevel = baseObject.failLevel;
            this.groups = baseObject.groups;
            this.idx = baseObject.idx;
            this.maxEmergencyLevel = baseObject.maxEmergencyLevel;
            this.maxLevel = baseObject.maxLevel;
            this.minEmergencyLevel = baseObject.minEmergencyLevel;
            this.minFastFadeTime = baseObject.minFastFadeTime;
            this.minLevel = baseObject.minLevel;
            this.physicalMin = baseObject.physicalMin;
            this.portType = baseObject.portType;
            this.powerDisabled = baseObject.powerDisabled;
            this.powerLevel = baseObject.powerLevel;
            this.prolongMinutes = baseObject.prolongMinutes;
            this.scenes = baseObject.scenes;
            this.testAvailable = baseObject.testAvailable;
            this.toutExecutionTest = baseObject.toutExecutionTest;
            this.type = baseObject.type;
            this.weeksDurationTest = baseObject.weeksDurationTest;

        }

        /// <summary>
        /// Runs no other initialisation, so groups and scenes end up exactly as baseObject has
        /// them, null included.
        /// </summary>
        public DaliEcg(DaliEcg baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliEcg()
        {
        }
    }
}
