using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        private void DeleteUnitSignals(QuameTix.Protocols.SM.SMUnit unit)
        {
            List<QuameTix.Protocols.SM.SMObject> currentExtSignals = mExternal._smObjects.Where(x => x.unitID == unit.idx).ToList();
            // Deletes from the highest configID down, presumably so that any renumbering done by
            // DeleteObject does not shift the IDs of signals still waiting to be deleted.
            foreach (QuameTix.Protocols.SM.SMObject s in currentExtSignals.OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(s.configID);
            }
        }
        public void CreateUnitSignals(QuameTix.Protocols.SM.SMUnit unit)
        {
            int idxToInsert = CalculteIdToInsert(unit.idx);
            int numAddedSignals = GetSignalsToAdd(unit, this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig);

            // Both sides shift every index past idxToInsert - 1 by the same count, so the new
            // signals get free IDs and internal and external numbering stay aligned.
            this.mInternal.IncrementIdxConfig(idxToInsert - 1, numAddedSignals);
            this.mExternal.IncrementIdxConfig(idxToInsert - 1, numAddedSignals);

            CreateSignalsWithParams(unit, this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig, idxToInsert);            
            // The lists are re-sorted by ID because the new signals may have been appended after
            // the shifted ones.
            this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            this.mExternal._smObjects = this.mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }
    } 
}
