/*
 * Registers the full signal set of one DALI control gear (ECG) on one port: first a run of BACnet
 * objects through CreateDALIBacNetObject, then a matching run of DALI objects through
 * mExternal.CreateDaliObject. Both runs list the same signals in the same order: 28 shared
 * entries, plus 32 more for EMERGENCY gear or 14 for LED gear. The k-th BACnet object's second
 * argument and the k-th DALI object's tenth argument are the same signal number. Each run numbers
 * its objects with its own post-incremented counter, starting at the size of its collection or at
 * configID. A signal added, removed or moved in one run must be changed at the same position in
 * the other.
 */
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.KNX;
using SelroTor;
using Newtonsoft.Json;
using System.IO.Ports;
using System.Windows.Forms;
using MetroFramework;
using System.Diagnostics.PerformanceData;
using System.Linq;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        /// <summary>
        /// Passes portIndex and newECG.idx to every call, and uses newECG.type only to pick the
        /// extra objects. Nothing is returned; the result is the objects the two factory calls
        /// create. Example: an LED gear with configID -1, 100 BACnet and 90 DALI objects already
        /// present, gets BACnet indexes 100 to 141 and DALI indexes 90 to 131, 42 objects in each
        /// run.
        /// </summary>
        private void CreateSignalsWithParamsECG(int portIndex, DaliEcg newECG, int configID = -1)
        {
            // Each BACnet call below reads this value and then post-increments it, so the order of
            // the calls fixes every object's instance index.
            int currBacInstanceIndex;
            // Kept separate from the BACnet counter because, when configID is -1, the two runs
            // start from the sizes of two different collections.
            int currBacDaliIndex;
            // Starts as ERROR, so the first object (IXP active) is created with that tag; it is
            // switched to ECG before every later call.
            DaliSignalType currDaliSignalType = DaliSignalType.ERROR;

            // With configID -1, numbering starts at the current count of mInternal._bacObjects, so
            // an empty collection gives the IXP-active object index 0. Any other configID is used
            // as the start here and also for the DALI run.
            currBacInstanceIndex = (configID == -1 ? mInternal._bacObjects.Count : configID);

            //////////////////
            // BACnet signals
            //////////////////
            #region BACnet object instances for current ECG

            // IXP/DALI requests
            CreateDALIBacNetObject(newECG.idx, 0, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BI, true, -1, 0, true);            // * IXP active
            // Every remaining BACnet call passes this variable, so all of them carry ECG. The
            // IXP-active call just above is the only one created with ERROR and the only one that
            // ends in an extra true argument.
            currDaliSignalType = DaliSignalType.ECG;
            // Binary objects (BI, BV, BO) here pass -1 as the eighth argument and a running number
            // as the ninth: 0 for IXP active, 1 here, and 2 to 5 for the four BO dimming commands
            // below. The emergency branch continues the count at 6.
            CreateDALIBacNetObject(newECG.idx, 1, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BV, true, -1, 1);            // ECG active
            // ECG standard commands
            CreateDALIBacNetObject(newECG.idx, 2, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);             // Current level
            CreateDALIBacNetObject(newECG.idx, 3, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Actual level
            CreateDALIBacNetObject(newECG.idx, 4, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                // Max. level
            CreateDALIBacNetObject(newECG.idx, 5, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Min. level
            CreateDALIBacNetObject(newECG.idx, 6, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Failure device status (bit0: GEB, bit1: Lamp)
            CreateDALIBacNetObject(newECG.idx, 7, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Failure lamp status (bit0: Ballast, bit1: Lamp)
            // Signals 8 and 9 and the SIG_BAC_DALI_FADETIME and SIG_BAC_DALI_FADERATE entries two
            // lines down are four distinct signal numbers. Each gets its own BACnet object and, at
            // the same position, its own DALI object.
            CreateDALIBacNetObject(newECG.idx, 8, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Fade time
            CreateDALIBacNetObject(newECG.idx, 9, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                // Fade rate
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_FADETIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                // Fade time
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_FADERATE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                // Fade rate
            // Dimming commands
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ARC_POWERLVL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);          // Step up/down
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ARC_POWERONOFF, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, true, -1, 2);                // On and step up/down/off
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_STEP_UPDOWN, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, true, -1, 3);                // Step down and off
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_RECALL_MINLEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, true, -1, 4);                // Recall min. level
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_RECALL_MAXLEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, true, -1, 5);                // Recall max. level
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_GOTO_SCENE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);       // Goto scene
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);       // Store in scene
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_CLEARREMOVE_SCENE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);      // Remove from scene
            // Group commands
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ADDTOGROUP, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);            // Add to group
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_REMOVEFROMGROUP, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);            // Remove from group
            // Custom signals
            CreateDALIBacNetObject(newECG.idx, 20, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);            // System failure level
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_FADERATE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);       // Set fade rate
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_MINLVL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);          // Set min. level
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_MAXLVL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);          // Set max. level
            CreateDALIBacNetObject(newECG.idx, 24, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);            // Level after power-on
            // This is the last of the 28 shared entries, so the counter now stands at the start
            // value plus 28, which is where the type-specific objects begin.
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_SYSFAILURE_LVL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);  // Set system failure level

            // Only EMERGENCY and LED gear get extra objects. Any other newECG.type matches no case
            // (there is no default branch) and keeps just the 28 shared objects. The DALI switch
            // further down has the same two cases with the same counts and order.
            switch (newECG.type)
            {
                // Emergency gear adds 32 objects: 18 analog inputs for status, timing and level
                // read-backs, then 9 binary commands and 5 analog store commands. From a start of
                // 100 they take indexes 128 to 159.
                case DaliTypeEcg.EMERGENCY:
                    // Emergency standard commands
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FAIL_STATUS, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                // Failure status
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_MODE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                       // Operation mode
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STATUS, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                    // Emergency status
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_BATTCHARGE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                  // Battery charge level
                    // Although this is the emergency branch, timing and duration entries from here
                    // on pass SIG_BAC_DALI_LED_ constants as their eighth argument. The level
                    // entries keep the SIG_BAC_DALI_BDCAST_ ones.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FUNCTEST_TIMING, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_SELECT_DIMCURVE, 255);              // Functional test timing
                    // Duration test timing uses the literal 32 as its signal number, and the DALI
                    // entry at the same position uses 32 as its tenth argument.
                    CreateDALIBacNetObject(newECG.idx, 32, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_SELECT_DIMCURVE, 255);              // Duration test timing
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, 255);              // Functional test interval
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_DURTEST_INTERVAL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_REF_SYSPOWER, 255);               // Duration test interval
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_TESTEXEC_TOUT, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, 255);                  // Test execution timeout
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_PROLONGTIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_STORE_FASTFADETIME, 255);                   // Prolong time
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_DURATIONTEST_RES, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_STORE_FASTFADETIME, 255);             // Duration test result
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_OPERATIONTIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_SELECT_DIMCURVE, 255);                // Operation time
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_LEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);             // Emergency level
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);          // Emergency min. level
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);          // Emergency max. level
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RATED_DURATION, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_STORE_FASTFADETIME, 255);               // Rated duration
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FEATURES, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                    // Emergency functions
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_TIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_LED_SELECT_DIMCURVE, 255);              // Emergency duration
                    // The nine binary commands continue the running ninth-argument number from the
                    // shared list, with 6 to 9 for the first four.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_REST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, 6);                 // Start/Enter rest mode
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_INHIBIT, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, 7);               // Inhibit from charging
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_INHIBIT, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, 8);         // Reset inhibit from charging
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_START_FUNC_TEST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, 9);             // Start func. test
                    // From here the ninth argument continues with SIG_BAC_DALI_FADETIME, FADERATE,
                    // ARC_POWERLVL, ARC_POWERONOFF and STEP_UPDOWN. These are the same constants,
                    // in the same order, that follow signal 9 among the shared signal numbers.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_START_DURATION_TEST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_FADETIME);        // Start dur.test
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STOP_TEST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_FADERATE);                 // Stop test
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_FUNC_TEST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_ARC_POWERLVL);        // Reset func test result
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_DURATION_TEST, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_ARC_POWERONOFF);     // Reset duration result
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_LAMPTIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_STEP_UPDOWN);          // Reset lamp time
                    // The five store commands are analog outputs, each passing a SIG_ constant as
                    // the eighth argument and 255 as the ninth.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_TEST_TOUT, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, 255);            // Store test execution timeout
                    // This is the only call that passes three further trailing arguments (false,
                    // false, 0) beyond the usual nine. The other store commands use the shorter
                    // form.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_PROLONGTIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, SIG_BAC_DALI_LED_STORE_FASTFADETIME, 255, false, false, 0);            // Store prolong time
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, 255);     // Store functional test interval
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, SIG_BAC_DALI_LED_REF_SYSPOWER, 255);      // Store duration test interval
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_EMG_LEVEL, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);                 // Store emergency level
                    // Leaves the emergency branch with the counter 32 past where the branch
                    // started. Nothing after the switch reads the BACnet counter again.
                    break;
                // LED gear adds 14 objects: ten read-backs (seven AI, three BI), then three BO
                // commands and one AO store command.
                case DaliTypeEcg.LED:
                    // LED standart commands
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FAIL_STATUS, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                 // Failure status
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_GEARTYPE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                     // Gear type
                    // In this branch the binary objects take their ninth argument from
                    // SIG_BAC_DALI_RECALL_MINLEVEL, RECALL_MAXLEVEL, GOTO_SCENE and
                    // STORE_CURRLEVEL_ASSCENE. Some of these values are passed by more than one
                    // entry of the branch.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_DIMCURVE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BI, false, -1, SIG_BAC_DALI_RECALL_MINLEVEL);                  // Dimming curve
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_ALLOWED_OPMODES, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);            // Allowed operation modes
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FEATURES, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                    // Feature & failure status
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_REFRUNNING, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BI, false, -1, SIG_BAC_DALI_RECALL_MAXLEVEL);                  // Reference running
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_CURPROTECTOR, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BI, false, -1, SIG_BAC_DALI_GOTO_SCENE);                // Curr.protector active
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_OPMODE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                      // Operation mode
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FAST_FADETIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);                 // Fast fade time
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_MINFAST_FADETIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AI, false, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);              // Fast fade time - min. value
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_REF_SYSPOWER, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE);       // Reference system power
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_GOTO_SCENE);      // Enable/disable curr.protector
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_SELECT_DIMCURVE, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.BO, false, -1, SIG_BAC_DALI_RECALL_MINLEVEL);       // Select dimming curve
                    // Unlike every other analog object in this method, this one passes -1 as the
                    // eighth argument, the form otherwise used only by binary objects.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_STORE_FASTFADETIME, portIndex, currBacInstanceIndex++, currDaliSignalType, BacnetType.AO, false, -1, 255);       // Store fast fade time
                    break;
            }

            #endregion

            //////////////////
            // IXP signals
            //////////////////
            #region IXP objects for current ECG

            currBacDaliIndex = (configID == -1 ? mExternal._dlObjects.Count : configID);

            // IXP/DALI requests
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, true, true, true, 0, 0, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);        // * IXP active
            // The DALI entry just above is the only one whose sixth argument is true; the seventh
            // is true for every entry. An eighth argument of true marks entries paired with a
            // BACnet BI, BV or AI object, and false marks those paired with an AO or BO. This
            // ECG-active entry is the only one flagged true that gives no read type.
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 1, 1, DaliSignalType.ECG);      // ECG active
            // ECG standard commands
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 2, 2, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);              // Current level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 3, 3, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);              // Actual level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 4, 4, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Max. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 5, 5, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Min. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 6, 6, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Failure device status (bit0: GEB, bit1: Lamp)
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 7, 7, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Failure lamp status (bit0: Ballast, bit1: Lamp)
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 8, 8, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Fade time
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 9, 9, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Fade rate
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_FADETIME, SIG_BAC_DALI_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);       // Fade time
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_FADERATE, SIG_BAC_DALI_FADERATE, DaliSignalType.ECG, DaliReadType.TRIGGER);  // Fade rate
            // Dimming commands
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 128, SIG_BAC_DALI_ARC_POWERLVL, DaliSignalType.ECG);           // Step up/down
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 129, SIG_BAC_DALI_ARC_POWERONOFF, DaliSignalType.ECG);          // On and step up/down/off
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 130, SIG_BAC_DALI_STEP_UPDOWN, DaliSignalType.ECG);            // Step down and off
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 131, SIG_BAC_DALI_RECALL_MINLEVEL, DaliSignalType.ECG);                      // Recall min. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 132, SIG_BAC_DALI_RECALL_MAXLEVEL, DaliSignalType.ECG);                      // Recall max. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 133, SIG_BAC_DALI_GOTO_SCENE, DaliSignalType.ECG);       // Goto scene
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 134, SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE, DaliSignalType.ECG);      // Store in scene
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 135, SIG_BAC_DALI_CLEARREMOVE_SCENE, DaliSignalType.ECG);      // Remove from scene
            // Group commands
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 160, SIG_BAC_DALI_ADDTOGROUP, DaliSignalType.ECG);            // Add to group
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 161, SIG_BAC_DALI_REMOVEFROMGROUP, DaliSignalType.ECG);         // Remove from group
            // Custom signals
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 136, 20, DaliSignalType.ECG);                                      // System failure level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 137, SIG_BAC_DALI_SET_FADERATE, DaliSignalType.ECG);             // Set fade rate
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 138, SIG_BAC_DALI_SET_MINLVL, DaliSignalType.ECG);                // Set min. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 139, SIG_BAC_DALI_SET_MAXLVL, DaliSignalType.ECG);                // Set max. level
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 140, 24, DaliSignalType.ECG);                                      // Level after power-on
            mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 141, SIG_BAC_DALI_SET_SYSFAILURE_LVL, DaliSignalType.ECG);      // Set system failure level

            // This switch must stay in step with the BACnet switch: same cases, same counts (32
            // and 14) and same order, because pairing depends on position and on the shared tenth
            // argument.
            switch (newECG.type)
            {
                case DaliTypeEcg.EMERGENCY:
                    // Emergency standard commands
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_ARC_POWERLVL, SIG_BAC_DALI_EMG_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);          // Failure status
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_ARC_POWERONOFF, SIG_BAC_DALI_EMG_MODE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);                 // Operation mode
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_STEP_UPDOWN, SIG_BAC_DALI_EMG_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);                 // Emergency status
                    // Seven emergency reads pass two extra arguments, a small number and true. The
                    // number is 3 here, 4 for both test-timing entries, 0, 1 and 2 for prolong
                    // time, duration test result and operation time, and 1 again for rated
                    // duration. No other entry in this method passes them.
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_RECALL_MINLEVEL, SIG_BAC_DALI_EMG_BATTCHARGE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 3, true);        // Battery charge level
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_RECALL_MAXLEVEL, SIG_BAC_DALI_EMG_FUNCTEST_TIMING, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);  // Functional test timing
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_GOTO_SCENE, 32, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);      // Duration test timing
                    // The first six emergency reads use TRIGGER_POLL. From here on the reads use
                    // TRIGGER.
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE, SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER);            // Functional test interval
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_CLEARREMOVE_SCENE, SIG_BAC_DALI_EMG_DURTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER);             // Duration test interval
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 20, SIG_BAC_DALI_EMG_TESTEXEC_TOUT, DaliSignalType.ECG, DaliReadType.TRIGGER);                                            // Test execution timeout
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_SET_FADERATE, SIG_BAC_DALI_EMG_PROLONGTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 0, true);               // Prolong time
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_SET_MINLVL, SIG_BAC_DALI_EMG_DURATIONTEST_RES, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);       // Duration test result
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_SET_MAXLVL, SIG_BAC_DALI_EMG_OPERATIONTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 2, true);          // Operation time
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 24, SIG_BAC_DALI_EMG_EMERGENCY_LEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);                                 // Emergency level
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_SET_SYSFAILURE_LVL, SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);     // Emergency min. level
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_BURNINTIME_PERIOD, SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER);    // Emergency max. level
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_FAIL_STATUS, SIG_BAC_DALI_EMG_RATED_DURATION, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);        // Rated duration
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_MODE, SIG_BAC_DALI_EMG_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER);                          // Emergency functions
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_STATUS, SIG_BAC_DALI_EMG_EMERGENCY_TIME, DaliSignalType.ECG, DaliReadType.TRIGGER);             // Emergency duration
                    // Emergency commands take literal ninth arguments 142 to 155, with false as
                    // the eighth argument and no read type. They pair one to one with the nine BO
                    // and five AO objects of the BACnet emergency branch.
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 142, SIG_BAC_DALI_EMG_REST, DaliSignalType.ECG);                                                                   // Start/Enter rest mode
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 143, SIG_BAC_DALI_EMG_INHIBIT, DaliSignalType.ECG);                                                              // Inhibit from charging
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 144, SIG_BAC_DALI_EMG_RESET_INHIBIT, DaliSignalType.ECG);                                                        // Reset inhibit from charging
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 145, SIG_BAC_DALI_EMG_START_FUNC_TEST, DaliSignalType.ECG);                                                     // Start func. test
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 146, SIG_BAC_DALI_EMG_START_DURATION_TEST, DaliSignalType.ECG);                                                 // Start dur.test
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 147, SIG_BAC_DALI_EMG_STOP_TEST, DaliSignalType.ECG);                                                                // Stop test
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 148, SIG_BAC_DALI_EMG_RESET_FUNC_TEST, DaliSignalType.ECG);                                                    // Reset func test result
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 149, SIG_BAC_DALI_EMG_RESET_DURATION_TEST, DaliSignalType.ECG);                                               // Reset duration result
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 150, SIG_BAC_DALI_EMG_RESET_LAMPTIME, DaliSignalType.ECG);                                                     // Reset lamp time
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 151, SIG_BAC_DALI_EMG_STORE_TEST_TOUT, DaliSignalType.ECG);                                                  // Store test execution timeout
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 152, SIG_BAC_DALI_EMG_STORE_PROLONGTIME, DaliSignalType.ECG);                                                  // Store prolong time
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 153, SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL, DaliSignalType.ECG);                                            // Store functional test interval
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 154, SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL, DaliSignalType.ECG);                                             // Store duration test interval
                    // This is the last emergency entry, so the DALI counter now stands 32 past the
                    // end of the shared run.
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 155, SIG_BAC_DALI_EMG_STORE_EMG_LEVEL, DaliSignalType.ECG);                                                      // Store emergency level
                    break;
                // The LED branch has 10 reads and 4 commands, pairing one to one with the 14
                // BACnet LED objects.
                case DaliTypeEcg.LED:
                    // LED standart commands
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_BATTCHARGE, SIG_BAC_DALI_LED_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);                 // Failure status
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_FUNCTEST_TIMING, SIG_BAC_DALI_LED_GEARTYPE, DaliSignalType.ECG, DaliReadType.TRIGGER);                  // Gear type
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, 32, SIG_BAC_DALI_LED_DIMCURVE, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Dimming curve
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL, SIG_BAC_DALI_LED_ALLOWED_OPMODES, DaliSignalType.ECG, DaliReadType.TRIGGER);      // Allowed operation modes
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_DURTEST_INTERVAL, SIG_BAC_DALI_LED_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER);                   // Feature & failure status
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_TESTEXEC_TOUT, SIG_BAC_DALI_LED_REFRUNNING, DaliSignalType.ECG, DaliReadType.TRIGGER);              // Reference running
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_PROLONGTIME, SIG_BAC_DALI_LED_CURPROTECTOR, DaliSignalType.ECG, DaliReadType.TRIGGER);              // Curr.protector active
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_DURATIONTEST_RES, SIG_BAC_DALI_LED_OPMODE, DaliSignalType.ECG, DaliReadType.TRIGGER);                // Operation mode
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_OPERATIONTIME, SIG_BAC_DALI_LED_FAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);           // Fast fade time
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_BAC_DALI_EMG_EMERGENCY_LEVEL, SIG_BAC_DALI_LED_MINFAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER);      // Fast fade time - min. value
                    // The LED commands use literals 156 to 159, continuing after 155, the last
                    // emergency command value.
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 156, SIG_BAC_DALI_LED_REF_SYSPOWER, DaliSignalType.ECG);                                                       // Reference system power
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 157, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, DaliSignalType.ECG);                                            // Enable/disable curr.protector
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 158, SIG_BAC_DALI_LED_SELECT_DIMCURVE, DaliSignalType.ECG);                                                   // Select dimming curve
                    mExternal.CreateDaliObject(currBacDaliIndex++, portIndex, newECG.idx, -1, -1, false, true, false, 159, SIG_BAC_DALI_LED_STORE_FASTFADETIME, DaliSignalType.ECG);                                               // Store fast fade time
                    // Ends the LED branch. Gear of any other type has received only the 28 shared
                    // DALI entries.
                    break;
            }

            #endregion
        }
    }
}
