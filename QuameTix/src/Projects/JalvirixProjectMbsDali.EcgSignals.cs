/*
 * Registers every signal of one DALI control gear on a port, twice and in step: first a run of MBS
 * objects through mInternal, then a matching run of DALI objects through mExternal. Both runs hold
 * the same signals in the same order. Each starts with an error entry, then has 28 base entries,
 * then 32 more for emergency gear or 14 more for LED gear, chosen by newECG.type. Each run numbers
 * its entries from a start index. That index is the end of its own collection when configID is -1,
 * or configID itself otherwise. The two runs line up entry by entry, so a signal added to or moved
 * in one belongs at the same place in the other.
 */
using System.Windows.Forms;
using QuameTix.Protocols.DALI;
using System.Data.OleDb;

namespace QuameTix.Projects
{
    //extends JalvirixProject.
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        /// <summary>
        /// Adds the MBS and DALI entries for newECG on port portIndex, reading newECG.idx and
        /// newECG.type throughout. One local, mbsIndex, is the running index for both runs and is
        /// reset before the DALI run starts. With a configID other than -1, both runs begin at that
        /// same index.
        /// </summary>
        private void CreateSignalsWithParamsECG(int portIndex, DaliEcg newECG, int configID)
        {

            var mbsIndex = 0;

            // Example: with 120 MBS objects already present and configID -1, the first entry gets
            // index 120. With configID 40 it gets 40, whatever the count.
            if (configID == -1)
                mbsIndex = mInternal.MbsObjects.Count;
            else
                mbsIndex = configID;

			// Remainder of the gear index divided by SIG_DALI_ARC_POWERONOFF, so any idx below
			// that constant passes through unchanged. The result is passed only to the error entry
			// below.
			var _driverAddressIdx = newECG.idx % SIG_DALI_ARC_POWERONOFF;

            // C# evaluates arguments left to right, so the first argument takes the index before
            // the increment and the second the one after. With mbsIndex 10 the call gets 10 and
            // 11, and the next entry uses 11. The description joins the text and allowed values of
            // signal 1 under the port's failSignalMode with a space. The register is looked up for
            // signal 1 as DaliSignalType.ERROR, matching the ERROR entry that opens the DALI run.
            mInternal.CreateMBSObject(mbsIndex++, mbsIndex, GetSignalDescriptionFromIndex(1, mExternal._portsList[portIndex].failSignalMode) + " " + GetAllowedValues(1, mExternal._portsList[portIndex].failSignalMode), true, (byte)SIG_DALI_ARC_POWERONOFF , (byte)4, GetRegisterFromSpecIndex(portIndex, 1, newECG.idx, DaliSignalType.ERROR, 0), _driverAddressIdx, 0, true, true, false, -1, false);

			// These are the base entries for every gear type, 28 in all, each taking the next
			// index. Signal 4 passes 2 as the optional last argument. The reads for signals 5 to 9
			// and the three levels, fade time and fade rate leave the last argument out.
			CreateDALIMBSObject(newECG.idx, 4, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, 5, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, 6, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, 7, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, 8, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, 9, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_MAX_LVL, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_POWERON_LVL, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SYSFAILURE_LVL, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_FADETIME, portIndex, mbsIndex++, DaliSignalType.ECG);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_FADERATE, portIndex, mbsIndex++, DaliSignalType.ECG);
			// From here the base entries pass the last argument explicitly: 2 for each of them
			// except the two recall entries, which pass 1.
			CreateDALIMBSObject(newECG.idx, SIG_DALI_ARC_POWERLVL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_ARC_POWERONOFF, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_STEP_UPDOWN, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_RECALL_MINLEVEL, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_RECALL_MAXLEVEL, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_GOTO_SCENE, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_STORE_CURRLEVEL_ASSCENE, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_CLEARREMOVE_SCENE, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_ADD_GROUP, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_DEL_GROUP, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_FADETIME, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_FADERATE, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_MINLVL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_MAXLVL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_POWERON_LVL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			CreateDALIMBSObject(newECG.idx, SIG_DALI_SET_SYSFAILURE_LVL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
			// This is the last base entry. After it mbsIndex equals the start index plus 29, and
			// the emergency or LED entries begin there.
			CreateDALIMBSObject(newECG.idx, SIG_DALI_V4MULTICMD, portIndex, mbsIndex++, DaliSignalType.ECG, 2);

				// The emergency signals continue the same index run, so they always follow the
				// base set directly. The read-only entries come first, then the commands from
				// SIG_DALI_EMG_REST on. SIG_DALI_EMG_STORE_PROLONGTIME passes 2, like the other
				// store commands.
				if (newECG.type == DaliTypeEcg.EMERGENCY)
				{
					// Each of these 18 entries leaves the last argument out, as the base reads for
					// signals 5 to 9 do.
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_FAIL_STATUS, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_MODE, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STATUS, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_BATTCHARGE, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_FUNCTEST_TIMING, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_DURTEST_TIMING, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_FUNCTEST_INTERVAL, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_DURTEST_INTERVAL, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_TESTEXEC_TOUT, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_PROLONGTIME, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_DURATIONTEST_RES, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_OPERATIONTIME, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_EMERGENCY_LEVEL, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_EMERGENCY_MINLEVEL, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_EMERGENCY_MAXLEVEL, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_RATED_DURATION, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_FEATURES, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_EMERGENCY_TIME, portIndex, mbsIndex++, DaliSignalType.ECG);
					
					// The nine entries from SIG_DALI_EMG_REST to SIG_DALI_EMG_RESET_LAMPTIME each
					// pass 1.
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_REST, portIndex, mbsIndex++, DaliSignalType.ECG,1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_INHIBIT, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_RESET_INHIBIT, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_START_FUNC_TEST, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_START_DURATION_TEST, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STOP_TEST, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_RESET_FUNC_TEST, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_RESET_DURATION_TEST, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_RESET_LAMPTIME, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STORE_TEST_TOUT, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STORE_PROLONGTIME, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_EMG_STORE_EMG_LEVEL, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
				}

				// This is a separate if, not an else if, but the two type checks each compare to
				// one value. A gear of neither type gets only the 29 base entries in each run.
				if (newECG.type == DaliTypeEcg.LED)
				{
					// These are the ten LED read entries, each without the last argument, in the
					// same order as the LED DALI reads.
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_FAIL_STATUS, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_GEARTYPE, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_DIMCURVE, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_ALLOWED_OPMODES, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_FEATURES, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_REFRUNNING, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_CURPROTECTOR, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_OPMODE, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_FAST_FADETIME, portIndex, mbsIndex++, DaliSignalType.ECG);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_MINFAST_FADETIME, portIndex, mbsIndex++, DaliSignalType.ECG);

					// Of the four LED command entries, SIG_DALI_LED_REF_SYSPOWER passes 1 and the
					// other three pass 2. This brings an LED gear to 43 entries per run.
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_REF_SYSPOWER, portIndex, mbsIndex++, DaliSignalType.ECG, 1);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_SELECT_DIMCURVE, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
					CreateDALIMBSObject(newECG.idx, SIG_DALI_LED_STORE_FASTFADETIME, portIndex, mbsIndex++, DaliSignalType.ECG, 2);
				}


			// This restarts the running index for the DALI run. When appending, the index comes
			// from mExternal._dlObjects.Count, which need not equal the MBS count used above. With
			// 120 MBS objects and 95 DALI objects, the MBS entries start at 120 and the DALI
			// entries at 95. With a fixed configID both start at configID.
			if (configID == -1)
                mbsIndex = mExternal._dlObjects.Count;
            else
                mbsIndex = configID;

			// This is the DALI counterpart of the MBS error entry. It is the only call in this
			// method whose first flag is true. It uses signal 1 with DaliSignalType.ERROR and
			// TRIGGER_POLL, and passes 0 as the value before the signal id.
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, true, true, true, 0, 1, DaliSignalType.ERROR, DaliReadType.TRIGGER_POLL, -1, false);

			// Base reads have the third flag true, and the value before the signal id counts up 1,
			// 2, 3 in list order. Signal 4 names no read type, so it gets whatever
			// CreateDaliObject applies when none is passed. Signals 5 and 6 use TRIGGER_POLL and
			// the remaining base reads use TRIGGER.
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 1, 4, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 2, 5, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 3, 6, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 4, 7, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 5, 8, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 6, 9, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 7, SIG_DALI_MAX_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 8, SIG_DALI_POWERON_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 9, SIG_DALI_SYSFAILURE_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER);
			// After the literals 7 to 9, the value before the signal id becomes a signal constant.
			// The fade-time read takes SIG_DALI_MAX_LVL and the fade-rate read takes
			// SIG_DALI_POWERON_LVL. The emergency and LED reads below carry on along the same
			// constants in the order of the base list.
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_MAX_LVL, SIG_DALI_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_POWERON_LVL, SIG_DALI_FADERATE, DaliSignalType.ECG, DaliReadType.TRIGGER);
			// Base commands have the third flag false and no read type, and the value before the
			// signal id is a literal starting at 128. Across the base, emergency and LED groups,
			// the commands use each number from 128 to 162 exactly once, and none repeats.
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 128, SIG_DALI_ARC_POWERLVL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 129, SIG_DALI_ARC_POWERONOFF, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 130, SIG_DALI_STEP_UPDOWN, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 131, SIG_DALI_RECALL_MINLEVEL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 132, SIG_DALI_RECALL_MAXLEVEL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 133, SIG_DALI_GOTO_SCENE, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 134, SIG_DALI_STORE_CURRLEVEL_ASSCENE, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 135, SIG_DALI_CLEARREMOVE_SCENE, DaliSignalType.ECG);
			// The two group commands take 160 and 161, and SIG_DALI_V4MULTICMD takes 162. These
			// sit above the 142 to 159 used by the emergency and LED commands, so here the literal
			// does not follow list position.
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 160, SIG_DALI_ADD_GROUP, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 161, SIG_DALI_DEL_GROUP, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 136, SIG_DALI_SET_FADETIME, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 137, SIG_DALI_SET_FADERATE, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 138, SIG_DALI_SET_MINLVL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 139, SIG_DALI_SET_MAXLVL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 140, SIG_DALI_SET_POWERON_LVL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 141, SIG_DALI_SET_SYSFAILURE_LVL, DaliSignalType.ECG);
			mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 162, SIG_DALI_V4MULTICMD, DaliSignalType.ECG);

				// These emergency DALI entries follow the same order as the emergency MBS entries,
				// 32 in all. For emergency gear this brings each run to the start index plus 61.
				if (newECG.type == DaliTypeEcg.EMERGENCY)
				{
					// The emergency reads continue the value run from the base reads. They start
					// at SIG_DALI_SYSFAILURE_LVL and walk the base signal constants in list order
					// through SIG_DALI_ADD_GROUP. The first six use TRIGGER_POLL and the other
					// twelve TRIGGER.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SYSFAILURE_LVL, SIG_DALI_EMG_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_FADETIME, SIG_DALI_EMG_MODE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_FADERATE, SIG_DALI_EMG_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
					// Battery charge and the two test timings pass an extra int, 3, 4 and 4,
					// followed by true. The other reads with these trailing arguments are prolong
					// time (0), duration test result (1), operation time (2) and rated duration
					// (1). The remaining emergency reads pass neither.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ARC_POWERLVL, SIG_DALI_EMG_BATTCHARGE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 3, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ARC_POWERONOFF, SIG_DALI_EMG_FUNCTEST_TIMING, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_STEP_UPDOWN, SIG_DALI_EMG_DURTEST_TIMING, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_RECALL_MINLEVEL, SIG_DALI_EMG_FUNCTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_RECALL_MAXLEVEL, SIG_DALI_EMG_DURTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_GOTO_SCENE, SIG_DALI_EMG_TESTEXEC_TOUT, DaliSignalType.ECG, DaliReadType.TRIGGER);
					// Prolong time passes 0 then true after TRIGGER, the only call here that sets
					// the trailing flag with a zero int.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_STORE_CURRLEVEL_ASSCENE, SIG_DALI_EMG_PROLONGTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 0, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_CLEARREMOVE_SCENE, SIG_DALI_EMG_DURATIONTEST_RES, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_FADETIME, SIG_DALI_EMG_OPERATIONTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 2, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_FADERATE, SIG_DALI_EMG_EMERGENCY_LEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_MINLVL, SIG_DALI_EMG_EMERGENCY_MINLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_MAXLVL, SIG_DALI_EMG_EMERGENCY_MAXLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_POWERON_LVL, SIG_DALI_EMG_RATED_DURATION, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_SYSFAILURE_LVL, SIG_DALI_EMG_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ADD_GROUP, SIG_DALI_EMG_EMERGENCY_TIME, DaliSignalType.ECG, DaliReadType.TRIGGER);
					
					// The emergency commands take 142 to 155 in order, one for each MBS command
					// entry from SIG_DALI_EMG_REST to SIG_DALI_EMG_STORE_EMG_LEVEL. They have the
					// third flag false and no read type, as the base commands do.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 142, SIG_DALI_EMG_REST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 143, SIG_DALI_EMG_INHIBIT, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 144, SIG_DALI_EMG_RESET_INHIBIT, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 145, SIG_DALI_EMG_START_FUNC_TEST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 146, SIG_DALI_EMG_START_DURATION_TEST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 147, SIG_DALI_EMG_STOP_TEST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 148, SIG_DALI_EMG_RESET_FUNC_TEST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 149, SIG_DALI_EMG_RESET_DURATION_TEST, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 150, SIG_DALI_EMG_RESET_LAMPTIME, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 151, SIG_DALI_EMG_STORE_TEST_TOUT, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 152, SIG_DALI_EMG_STORE_PROLONGTIME, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 153, SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 154, SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 155, SIG_DALI_EMG_STORE_EMG_LEVEL, DaliSignalType.ECG);
				}

				// This has the same type check as the LED block of the MBS run, so both runs gain
				// their LED entries together or not at all.
				if (newECG.type == DaliTypeEcg.LED)
				{
					// The LED reads continue the value run with SIG_DALI_DEL_GROUP and
					// SIG_DALI_V4MULTICMD. Then come the literals 32 to 34,
					// SIG_DALI_BURNINTIME_PERIOD, and 36 to 39. Only the fail status uses
					// TRIGGER_POLL; the other nine use TRIGGER.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_DEL_GROUP, SIG_DALI_LED_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_V4MULTICMD, SIG_DALI_LED_GEARTYPE, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 32, SIG_DALI_LED_DIMCURVE, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 33, SIG_DALI_LED_ALLOWED_OPMODES, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 34, SIG_DALI_LED_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_BURNINTIME_PERIOD, SIG_DALI_LED_REFRUNNING, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 36, SIG_DALI_LED_CURPROTECTOR, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 37, SIG_DALI_LED_OPMODE, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 38, SIG_DALI_LED_FAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 39, SIG_DALI_LED_MINFAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);
					// The LED commands take 156 to 159, completing the 128 to 162 run. After the
					// last one, mbsIndex stands at the start index plus 43, the same count the MBS
					// run reached for LED gear.
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 156, SIG_DALI_LED_REF_SYSPOWER, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 157, SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 158, SIG_DALI_LED_SELECT_DIMCURVE, DaliSignalType.ECG);
					mExternal.CreateDaliObject(mbsIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 159, SIG_DALI_LED_STORE_FASTFADETIME, DaliSignalType.ECG);
				}

		}

    }
}
