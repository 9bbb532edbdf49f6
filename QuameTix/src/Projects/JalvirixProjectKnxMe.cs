using System;
using System.Collections.Generic;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using QuameTix.Protocols.ME;
using QuameTix.Properties;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.KNX;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxMe : JalvirixProject
    {
        //This class is a representation of every available signal, note that every HVAC signal is wrote as if it were in Celsius
        //internal -> String, External-> Me
        public const int SIG_KNX_ME_ALL_COMMERR             = 0;                                         //Communication Error
        public const int SIG_KNX_ME_ALL_RESET               = SIG_KNX_ME_ALL_COMMERR+1;                 //Reset
        public const int SIG_KNX_ME_ALL_ONOFF               = 2;                                        //KNX: ONOFF             ME: ONOFF
        public const int SIG_KNX_ME_ALL_OPMODE_IC           = SIG_KNX_ME_ALL_ONOFF+1;                   //KNX: OPMODE_IC         ME: MODE          
        public const int SIG_KNX_ME_ALL_OPMODE_IC2          = SIG_KNX_ME_ALL_OPMODE_IC+1;               //KNX: OPMODE_IC2        ME: MODE           
        public const int SIG_KNX_ME_ALL_OPMODE_ICLEG        = SIG_KNX_ME_ALL_OPMODE_IC2+1;              //KNX: OPMODE_IC3        ME: MODE           
        public const int SIG_KNX_ME_ALL_OPMODE_LS           = SIG_KNX_ME_ALL_OPMODE_ICLEG+1;            //KNX: OPMODE_LS         ME: MODE           
        public const int SIG_KNX_ME_ALL_OPMODE_ATW          = SIG_KNX_ME_ALL_OPMODE_LS+1;               //KNX: OPMODE_ATW        ME: MODE           
        public const int SIG_KNX_ME_ALL_FS_IC               = SIG_KNX_ME_ALL_OPMODE_ATW+1;              //KNX: FS_IC             ME: FANSPEED       
        public const int SIG_KNX_ME_ALL_FS_LS               = SIG_KNX_ME_ALL_FS_IC+1;                   //KNX: FS_LS             ME: FANSPEED           
        public const int SIG_KNX_ME_ALL_FS_AUTO             = SIG_KNX_ME_ALL_FS_LS+1;                   //KNX: FS_AUTO           ME: FANSPEED           
        public const int SIG_KNX_ME_ALL_VP                  = SIG_KNX_ME_ALL_FS_AUTO+1;                 //KNX: VP                ME: VANEPOSITION       
        public const int SIG_KNX_ME_ALL_VP_AUTO             = SIG_KNX_ME_ALL_VP+1;                      //KNX: VP_AUTO           ME: VANEPOSITION      
        public const int SIG_KNX_ME_ALL_VP_SWING            = SIG_KNX_ME_ALL_VP_AUTO+1;                 //KNX: VP_SWING          ME: VANEPOSITION       
        public const int SIG_KNX_ME_ALL_SETPOINT            = SIG_KNX_ME_ALL_VP_SWING+1;                //KNX: SETPOINT          ME: SETPOINT          
        public const int SIG_KNX_ME_C_ONOFF                 = 0;                                        //KNX: ONOFF,             C(main)
        public const int SIG_KNX_ME_S_ONOFF                 = SIG_KNX_ME_C_ONOFF+1;                     //KNX: ONOFF,             S(status)
        public const int SIG_KNX_ME_C_MODE_IC_HVAC          = SIG_KNX_ME_S_ONOFF+1;                     //KNX: OPMODE_IC,         C(main) A GA with DPT 20.102 
        public const int SIG_KNX_ME_S_MODE_IC_HVAC          = SIG_KNX_ME_C_MODE_IC_HVAC+1;              //KNX: OPMODE_IC,         S(status) A GA with DPT 20.102 
        public const int SIG_KNX_ME_C_MODE_IC_ENUM          = SIG_KNX_ME_S_MODE_IC_HVAC+1;              //KNX: OPMODE_IC,         C(main) A GA with DPT 5.100 (Idx in String) 
        public const int SIG_KNX_ME_S_MODE_IC_ENUM          = SIG_KNX_ME_C_MODE_IC_ENUM+1;              //KNX: OPMODE_IC,         S(status) A GA with DPT 5.100 (Idx in String) 
        public const int SIG_KNX_ME_C_MODE_IC_LEGACY        = SIG_KNX_ME_S_MODE_IC_ENUM+1;              //KNX: OPMODE_IC,         C(main) A GA with DPT 1.001 
        public const int SIG_KNX_ME_S_MODE_IC_LEGACY        = SIG_KNX_ME_C_MODE_IC_LEGACY+1;            //KNX: OPMODE_IC,         S(status) A GA with DPT 1.001 
        public const int SIG_KNX_ME_C_HCMODE_IC             = SIG_KNX_ME_S_MODE_IC_LEGACY+1;            //KNX: OPMODE_IC,         C(main) A GA with DPT 1.100
        public const int SIG_KNX_ME_S_HCMODE_IC             = SIG_KNX_ME_C_HCMODE_IC+1;                 //KNX: OPMODE_IC,         S(status) A GA with DPT 1.100
        public const int SIG_KNX_ME_C_HEAT_MODEON_IC        = SIG_KNX_ME_S_HCMODE_IC+1;                 //KNX: OPMODE_IC,         C(main) A GA with DPT 1.017, once received, enables Heat mode
        public const int SIG_KNX_ME_C_COOL_MODEON_IC        = SIG_KNX_ME_C_HEAT_MODEON_IC+1;            //KNX: OPMODE_IC,         C(main) A GA with DPT 1.018, once received, enables Cool mode
        public const int SIG_KNX_ME_C_AUTO_MODE_IC          = SIG_KNX_ME_C_COOL_MODEON_IC+1;            //KNX: OSTATUS_IC,        C(main) A GA with DPT 1.016 
        public const int SIG_KNX_ME_S_AUTO_MODE_IC          = SIG_KNX_ME_C_AUTO_MODE_IC+1;              //KNX: OSTATUS_IC,        S(status) A GA with DPT 1.016 
        public const int SIG_KNX_ME_C_HEATMODE_IC           = SIG_KNX_ME_S_AUTO_MODE_IC+1;              //KNX: OPMODE_IC,         C(main) A GA with DPT 1.017
        public const int SIG_KNX_ME_S_HEATMODE_IC           = SIG_KNX_ME_C_HEATMODE_IC+1;               //KNX: OPMODE_IC,         S(status) A GA with DPT 1.017
        public const int SIG_KNX_ME_C_COOLMODE_IC           = SIG_KNX_ME_S_HEATMODE_IC+1;               //KNX: OPMODE_IC,         C(main) A GA with DPT 1.018
        public const int SIG_KNX_ME_S_COOLMODE_IC           = SIG_KNX_ME_C_COOLMODE_IC+1;               //KNX: OPMODE_IC,         S(status) A GA with DPT 1.018
        public const int SIG_KNX_ME_C_FANMODE_IC            = SIG_KNX_ME_S_COOLMODE_IC+1;               //KNX: OPMODE_IC,         C(main) A GA with DPT 1.019
        public const int SIG_KNX_ME_S_FANMODE_IC            = SIG_KNX_ME_C_FANMODE_IC+1;                //KNX: OPMODE_IC,         S(status) A GA with DPT 1.019
        public const int SIG_KNX_ME_C_DRYMODE_IC            = SIG_KNX_ME_S_FANMODE_IC+1;                //KNX: OPMODE_IC,         C(main) A GA with DPT 1.020
        public const int SIG_KNX_ME_S_DRYMODE_IC            = SIG_KNX_ME_C_DRYMODE_IC+1;                //KNX: OPMODE_IC,         S(status) A GA with DPT 1.020
        public const int SIG_KNX_ME_S_AUTOHEATMODE_IC       = SIG_KNX_ME_S_DRYMODE_IC+1;                //KNX: OSTATUS_IC,        S(status) A GA with DPT 1.011, once sent, enables Auto-Heat mode
        public const int SIG_KNX_ME_S_AUTOCOOLMODE_IC       = SIG_KNX_ME_S_AUTOHEATMODE_IC+1;           //KNX: OSTATUS_IC,        S(status) A GA with DPT 1.012, once sent, enables Auto-Cool mode
        public const int SIG_KNX_ME_C_SBACKMODE_IC          = SIG_KNX_ME_S_AUTOCOOLMODE_IC+1;           //KNX: OPMODE_IC,         C(main) A GA with DPT 1.013
        public const int SIG_KNX_ME_S_SBACKMODE_IC          = SIG_KNX_ME_C_SBACKMODE_IC+1;              //KNX: OPMODE_IC,         S(status) A GA with DPT 1.013
        public const int SIG_KNX_ME_S_SBACK_HEATMODE_IC     = SIG_KNX_ME_S_SBACKMODE_IC+1;              //KNX: OPMODE_IC,         S(status) A GA with DPT 1.014, once sent, enables heat mode and stand-by heat mode
        public const int SIG_KNX_ME_S_SBACK_COOLMODE_IC     = SIG_KNX_ME_S_SBACK_HEATMODE_IC+1;         //KNX: OPMODE_IC,         S(status) A GA with DPT 1.015, once sent, enables cool mode and stand-by cool mode
        public const int SIG_KNX_ME_C_MODE_LS               = SIG_KNX_ME_S_SBACK_COOLMODE_IC+1;         //KNX: OPMODE_LS,         C(main) A GA with DPT 20.102
        public const int SIG_KNX_ME_S_MODE_LS               = SIG_KNX_ME_C_MODE_LS+1;                   //KNX: OPMODE_LS,         S(status) A GA with DPT 20.102
        public const int SIG_KNX_ME_C_AUTOMODE_LS           = SIG_KNX_ME_S_MODE_LS+1;                   //KNX: OPMODE_LS,         C(main) A GA with DPT 1.008
        public const int SIG_KNX_ME_S_AUTOMODE_LS           = SIG_KNX_ME_C_AUTOMODE_LS+1;               //KNX: OPMODE_LS,         S(status) A GA with DPT 1.008
        public const int SIG_KNX_ME_C_RECOVMODE_LS          = SIG_KNX_ME_S_AUTOMODE_LS+1;               //KNX: OPMODE_LS,         C(main) A GA with DPT 1.009
        public const int SIG_KNX_ME_S_RECOVMODE_LS          = SIG_KNX_ME_C_RECOVMODE_LS+1;              //KNX: OPMODE_LS,         S(status) A GA with DPT 1.009
        public const int SIG_KNX_ME_C_BYPASSMODE_LS         = SIG_KNX_ME_S_RECOVMODE_LS+1;              //KNX: OPMODE_LS,         C(main) A GA with DPT 1.010
        public const int SIG_KNX_ME_S_BYPASSMODE_LS         = SIG_KNX_ME_C_BYPASSMODE_LS+1;             //KNX: OPMODE_LS,         S(status) A GA with DPT 1.010
        public const int SIG_KNX_ME_C_MODE_ATW              = SIG_KNX_ME_S_BYPASSMODE_LS+1;             //KNX: OPMODE_ATW,        C(main) A GA with DPT 20.102
        public const int SIG_KNX_ME_S_MODE_ATW              = SIG_KNX_ME_C_MODE_ATW+1;                  //KNX: OPMODE_ATW,        S(status) A GA with DPT 20.102
        public const int SIG_KNX_ME_C_HWATERMODE_ATW        = SIG_KNX_ME_S_MODE_ATW+1;                  //KNX: OPMODE_ATW,        C(main) A GA with DPT 1.017
        public const int SIG_KNX_ME_S_HWATERMODE_ATW        = SIG_KNX_ME_C_HWATERMODE_ATW+1;            //KNX: OPMODE_ATW,        S(status) A GA with DPT 1.017
        public const int SIG_KNX_ME_C_HEATMODE_ATW          = SIG_KNX_ME_S_HWATERMODE_ATW+1;            //KNX: OPMODE_ATW,        C(main) A GA with DPT 1.018
        public const int SIG_KNX_ME_S_HEATMODE_ATW          = SIG_KNX_ME_C_HEATMODE_ATW+1;              //KNX: OPMODE_ATW,        S(status) A GA with DPT 1.018
        public const int SIG_KNX_ME_C_COOLMODE_ATW          = SIG_KNX_ME_S_HEATMODE_ATW+1;              //KNX: OPMODE_ATW,        C(main) A GA with DPT 1.019
        public const int SIG_KNX_ME_S_COOLMODE_ATW          = SIG_KNX_ME_C_COOLMODE_ATW+1;              //KNX: OPMODE_ATW,        S(status) A GA with DPT 1.019
        public const int SIG_KNX_ME_C_ECOMODE_ATW           = SIG_KNX_ME_S_COOLMODE_ATW+1;              //KNX: OPMODE_ATW,        C(main) A GA with DPT 1.020
        public const int SIG_KNX_ME_S_ECOMODE_ATW           = SIG_KNX_ME_C_ECOMODE_ATW+1;               //KNX: OPMODE_ATW,        S(status) A GA with DPT 1.020
        public const int SIG_KNX_ME_C_FREEZEMODE_ATW        = SIG_KNX_ME_S_ECOMODE_ATW+1;               //KNX: OPMODE_ATW,        C(main) A GA with DPT 1.013
        public const int SIG_KNX_ME_S_FREEZEMODE_ATW        = SIG_KNX_ME_C_FREEZEMODE_ATW+1;            //KNX: OPMODE_ATW,        S(status) A GA with DPT 1.013
        public const int SIG_KNX_ME_C_FANSPEED_ENUM4        = SIG_KNX_ME_S_FREEZEMODE_ATW+1;            //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as an enum, this means that fanspeeds 1 and 3 are never used
        public const int SIG_KNX_ME_S_FANSPEED_ENUM4        = SIG_KNX_ME_C_FANSPEED_ENUM4+1;            //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as an enum, this means that fanspeeds 1 and 3 are never used
        public const int SIG_KNX_ME_C_FANSPEED_ENUM3        = SIG_KNX_ME_S_FANSPEED_ENUM4+1;            //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as an enum, this means that only fanspeed 3 is never used
        public const int SIG_KNX_ME_S_FANSPEED_ENUM3        = SIG_KNX_ME_C_FANSPEED_ENUM3+1;            //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as an enum, this means that only fanspeed 3 is never used
        public const int SIG_KNX_ME_C_FANSPEED_ENUM2        = SIG_KNX_ME_S_FANSPEED_ENUM3+1;            //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as an enum, this means that fanspeeds are only lowest and highest, the values would be interpreted as auto, lowest, medium-lowes, medium-high, highest
        public const int SIG_KNX_ME_S_FANSPEED_ENUM2        = SIG_KNX_ME_C_FANSPEED_ENUM2+1;            //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as an enum, this means that fanspeeds are only lowest and highest, the values would be interpreted as auto, lowest, , medium-high, highest
        public const int SIG_KNX_ME_C_FANSPEED_SCALE4       = SIG_KNX_ME_S_FANSPEED_ENUM2+1;            //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as scale, fanspeeds 1 and 3 are never interpreted as scaling factor values between 50% and 75% are interpreted as fanspeed 2
        public const int SIG_KNX_ME_S_FANSPEED_SCALE4       = SIG_KNX_ME_C_FANSPEED_SCALE4+1;           //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as a scale, fanspeeds 1 and 3 are never interpreted as scaling factor values between 50% and 75% are interpreted as fanspeed 2
        public const int SIG_KNX_ME_C_FANSPEED_SCALE3       = SIG_KNX_ME_S_FANSPEED_SCALE4+1;           //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as a scaling factor, values between 50% and 75% are interpreted as fanspeed 2
        public const int SIG_KNX_ME_S_FANSPEED_SCALE3       = SIG_KNX_ME_C_FANSPEED_SCALE3+1;           //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as a scaling factor, values between 50% and 75% are interpreted as fanspeed 2
        public const int SIG_KNX_ME_C_FANSPEED_SCALE2       = SIG_KNX_ME_S_FANSPEED_SCALE3+1;           //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 5.100 as a scaling factor, fanspeed only has 2 different settings, everything above 50% is sent as fanspeed 2
        public const int SIG_KNX_ME_S_FANSPEED_SCALE2       = SIG_KNX_ME_C_FANSPEED_SCALE2+1;           //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 5.100 as a scaling factor, fanspeed only has 2 different settings, everything above 50% is sent as fanspeed 2
        public const int SIG_KNX_ME_C_FANSPEED_1            = SIG_KNX_ME_S_FANSPEED_SCALE2+1;           //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 1.017, once sent, will ensure fanspeed 1 AUTO included
        public const int SIG_KNX_ME_S_FANSPEED_1            = SIG_KNX_ME_C_FANSPEED_1+1;                //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 1.017
        public const int SIG_KNX_ME_C_FANSPEED_2            = SIG_KNX_ME_S_FANSPEED_1+1;                //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 1.018, once sent, will ensure fanspeed 2
        public const int SIG_KNX_ME_S_FANSPEED_2            = SIG_KNX_ME_C_FANSPEED_2+1;                //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 1.018
        public const int SIG_KNX_ME_C_FANSPEED_3            = SIG_KNX_ME_S_FANSPEED_2+1;                //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 1.019, once sent, will ensure fanspeed 3 AUTO included
        public const int SIG_KNX_ME_S_FANSPEED_3            = SIG_KNX_ME_C_FANSPEED_3+1;                //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 1.019
        public const int SIG_KNX_ME_C_FANSPEED_4            = SIG_KNX_ME_S_FANSPEED_3+1;                //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 1.020, once sent, will ensure fanspeed 4
        public const int SIG_KNX_ME_S_FANSPEED_4            = SIG_KNX_ME_C_FANSPEED_4+1;                //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 1.020
        public const int SIG_KNX_ME_C_FANSPEED_AUTO         = SIG_KNX_ME_S_FANSPEED_4+1;                //KNX: FS_IC/LS/ATW,      C(main) A GA with DPT 1.016
        public const int SIG_KNX_ME_S_FANSPEED_AUTO         = SIG_KNX_ME_C_FANSPEED_AUTO+1;             //KNX: FS_IC/LS/ATW,      S(status) A GA with DPT 1.016
        public const int SIG_KNX_ME_C_VANEPOS_ENUM          = SIG_KNX_ME_S_FANSPEED_AUTO+1;             //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 5.100 as an enum, this means that vanepositions 1 and 3 are never used
        public const int SIG_KNX_ME_S_VANEPOS_ENUM          = SIG_KNX_ME_C_VANEPOS_ENUM+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 5.100 as an enum, this means that vanepositions 1 and 3 are never used
        public const int SIG_KNX_ME_C_VANEPOS_SCALE         = SIG_KNX_ME_S_VANEPOS_ENUM+1;              //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 5.100 as a scaling factor, values between 50% and 75% are considered vaneposition 2
        public const int SIG_KNX_ME_S_VANEPOS_SCALE         = SIG_KNX_ME_C_VANEPOS_SCALE+1;             //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 5.100 as a scaling factor, values between 50% and 75% are considered vaneposition 2
        public const int SIG_KNX_ME_C_VANEPOS_AUTO          = SIG_KNX_ME_S_VANEPOS_SCALE+1;             //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.011, once sent, vanepoisition 1 AUTO included
        public const int SIG_KNX_ME_S_VANEPOS_AUTO          = SIG_KNX_ME_C_VANEPOS_AUTO+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.011
        public const int SIG_KNX_ME_C_VANEPOS_HORIZ         = SIG_KNX_ME_S_VANEPOS_AUTO+1;              //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.012, once sent, vanepisition 2
        public const int SIG_KNX_ME_S_VANEPOS_HORIZ         = SIG_KNX_ME_C_VANEPOS_HORIZ+1;             //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.012
        public const int SIG_KNX_ME_C_VANEPOS_POS2          = SIG_KNX_ME_S_VANEPOS_HORIZ+1;             //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.017, once sent, vanepisition 1 AUTO included
        public const int SIG_KNX_ME_S_VANEPOS_POS2          = SIG_KNX_ME_C_VANEPOS_POS2+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.017
        public const int SIG_KNX_ME_C_VANEPOS_POS3          = SIG_KNX_ME_S_VANEPOS_POS2+1;              //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.018, once sent, vanepisition 3
        public const int SIG_KNX_ME_S_VANEPOS_POS3          = SIG_KNX_ME_C_VANEPOS_POS3+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.018
        public const int SIG_KNX_ME_C_VANEPOS_POS4          = SIG_KNX_ME_S_VANEPOS_POS3+1;              //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.019, once sent, vanepisition 4
        public const int SIG_KNX_ME_S_VANEPOS_POS4          = SIG_KNX_ME_C_VANEPOS_POS4+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.019
        public const int SIG_KNX_ME_C_VANEPOS_VERT          = SIG_KNX_ME_S_VANEPOS_POS4+1;              //KNX: VP/VP_AUTO/AUTO,   C(main) A GA with DPT 1.020, once sent, vanepisition 5 (vertical)
        public const int SIG_KNX_ME_S_VANEPOS_VERT          = SIG_KNX_ME_C_VANEPOS_VERT+1;              //KNX: VP/VP_AUTO/AUTO,   S(status) A GA with DPT 1.020
        public const int SIG_KNX_ME_C_VANEPOS_SWING         = SIG_KNX_ME_S_VANEPOS_VERT+1;              //KNX: VP_SWING,          C(main) A GA with DPT 1.007 
        public const int SIG_KNX_ME_S_VANEPOS_SWING         = SIG_KNX_ME_C_VANEPOS_SWING+1;             //KNX: VP_SWING,          S(status) A GA with DPT 1.007 
        public const int SIG_KNX_ME_C_SETPOINT_IC           = SIG_KNX_ME_S_VANEPOS_SWING+1;             //KNX: SETPOINT,          C(main) A GA with DPT 9.001 Celsius, if the unit is in heat+cool mode, will set the lower limit
        public const int SIG_KNX_ME_S_SETPOINT_IC           = SIG_KNX_ME_C_SETPOINT_IC+1;               //KNX: SETPOINT,          S(status) A GA with DPT 9.001 Celsius, if the unit is in heat+cool mode, this is the lower limit 
        public const int SIG_KNX_ME_C_SETPOINT              = SIG_KNX_ME_S_SETPOINT_IC+1;               //KNX: SETPOINT,          S(main) A GA with DPT 9.001
        public const int SIG_KNX_ME_S_SETPOINT              = SIG_KNX_ME_C_SETPOINT+1;                  //KNX: SETPOINT,          S(status) A GA with DPT 9.001
        public const int SIG_KNX_ME_S_AMBTEMP               = SIG_KNX_ME_S_SETPOINT+1;                  //KNX: SETPOINT,          S(status) A GA with DPT 9.001
        public const int SIG_KNX_ME_C_AMBTEMP               = SIG_KNX_ME_S_AMBTEMP+1;                   //KNX: SETPOINT,          C(status) A GA with DPT 9.001
        public const int SIG_KNX_ME_C_OPSTATUS_LS           = SIG_KNX_ME_C_AMBTEMP+1;                   //KNX: OPMODE_LS,         C(main) A GA with DPT 1.001
        public const int SIG_KNX_ME_S_OPSTATUS_LS           = SIG_KNX_ME_C_OPSTATUS_LS+1;               //KNX: OPMODE_LS,         S(status) A GA with DPT 1.001
        public const int SIG_KNX_ME_C_ONOFF_DIS             = SIG_KNX_ME_S_OPSTATUS_LS+1;               //KNX: ONOFF,             C(main) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_ONOFF_DIS             = SIG_KNX_ME_C_ONOFF_DIS+1;                 //KNX: ONOFF,             S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_C_OPMODE_DIS            = SIG_KNX_ME_S_ONOFF_DIS+1;                 //KNX: OPMODE_IC/LS/ATW,  C(main) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_OPMODE_DIS            = SIG_KNX_ME_C_OPMODE_DIS+1;                //KNX: OPMODE_IC/LS/ATW,  S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_C_SPOINT_DIS            = SIG_KNX_ME_S_OPMODE_DIS+1;                //KNX: STEMP,             S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_SPOINT_DIS            = SIG_KNX_ME_C_SPOINT_DIS+1;                //KNX: SETPOINT,          C(main) A GA with DPT 9.001 
        public const int SIG_KNX_ME_C_FILTER_DIS            = SIG_KNX_ME_S_SPOINT_DIS+1;                //KNX: FILTER,            C(main) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_FILTER_DIS            = SIG_KNX_ME_C_FILTER_DIS+1;                //KNX: FILTER,            S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_OPTIME                = SIG_KNX_ME_S_FILTER_DIS+1;                //KNX: OPHOURS,           S(status) A GA with DPT 13.013 Hours
        public const int SIG_KNX_ME_S_GROUPERR              = SIG_KNX_ME_S_OPTIME+1;                    //KNX: ERRVALUE,          S(status) A GA with DPT 1.005
        public const int SIG_KNX_ME_S_GROUPERRCODE          = SIG_KNX_ME_S_GROUPERR+1;                  //KNX: ERRSTATUS,         S(status) A GA with DPT 5.010
        public const int SIG_KNX_ME_C_GROUPERRRST           = SIG_KNX_ME_S_GROUPERRCODE+1;              //KNX: GROUPERRRST,       C(main) A GA with DPT 1.003, once sent with a 1, resets error code to 0
        public const int SIG_KNX_ME_S_MODEL                 = SIG_KNX_ME_C_GROUPERRRST+1;               //KNX: MODELSTRING,       S(status) A GA with DPT 5.010
        public const int SIG_KNX_ME_C_SBACK                 = SIG_KNX_ME_S_MODEL+1;                     //KNX: STANDBYCOMB,       C(main) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_SBACK                 = SIG_KNX_ME_C_SBACK+1;                     //KNX: STANDBYCOMB,       S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_C_SPOINT_DUAL_UPPER     = SIG_KNX_ME_S_SBACK+1;                     //KNX: SETPOINT_DUALIC,   C(main) A GA with DPT 9.001, if the unit is in heat+cool physical modes, this signal sets the upper setpoint limit  
        public const int SIG_KNX_ME_S_SPOINT_DUAL_UPPER     = SIG_KNX_ME_C_SPOINT_DUAL_UPPER+1;         //KNX: SETPOINT_DUALIC,   S(status) A GA with DPT 9.001, if the unit is in heat+cool physical modes, this signal sets the upper setpoint limit  
        public const int SIG_KNX_ME_C_SPOINT_HEAT_ATW       = SIG_KNX_ME_S_SPOINT_DUAL_UPPER+1;         //KNX: SETPOINT_HEATATW,  C(main) A GA with DPT 9.001
        public const int SIG_KNX_ME_S_SPOINT_HEAT_ATW       = SIG_KNX_ME_C_SPOINT_HEAT_ATW+1;           //KNX: SETPOINT_HEATATW,  S(status) A GA with DPT 9.001
        public const int SIG_KNX_ME_C_SPOINT_DUAL_LOWER     = SIG_KNX_ME_S_SPOINT_HEAT_ATW+1;           //KNX: SETPOINT_DUALIC,   C(main) A GA with DPT 9.001, if the unit is in heat+cool physical modes, this signal sets the lower setpoint limit  
        public const int SIG_KNX_ME_S_SPOINT_DUAL_LOWER     = SIG_KNX_ME_C_SPOINT_DUAL_LOWER+1;         //KNX: SETPOINT_DUALIC,   S(status) A GA with DPT 9.001, if the unit is in heat+cool physical modes, this signal sets the lower setpoint limit  
        public const int SIG_KNX_ME_C_SPOINT_ECO            = SIG_KNX_ME_S_SPOINT_DUAL_LOWER+1;         //KNX: SETPOINT_ECO,      C(main) A GA with DPT 9.001  
        public const int SIG_KNX_ME_S_SPOINT_ECO            = SIG_KNX_ME_C_SPOINT_ECO+1;                //KNX: SETPOINT_ECO,      S(status) A GA with DPT 9.001  
        public const int SIG_KNX_ME_C_SPOINT_AUTO           = SIG_KNX_ME_S_SPOINT_ECO+1;                //KNX: SETPOINT_AUTO,     C(main) A GA with DPT 9.001  
        public const int SIG_KNX_ME_S_SPOINT_AUTO           = SIG_KNX_ME_C_SPOINT_AUTO+1;               //KNX: SETPOINT_AUTO,     S(status) A GA with DPT 9.001  
        public const int SIG_KNX_ME_C_SPOINT_HWATER         = SIG_KNX_ME_S_SPOINT_AUTO+1;               //KNX: SETPOINT_HWATER,   C(main) A GA with DPT 9.001   
        public const int SIG_KNX_ME_S_SPOINT_HWATER         = SIG_KNX_ME_C_SPOINT_HWATER+1;             //KNX: SETPOINT_HWATER,   S(status) A GA with DPT 9.001   
        public const int SIG_KNX_ME_C_SPOINT_SBACKU         = SIG_KNX_ME_S_SPOINT_HWATER+1;             //KNX: SETPOINT_STANDBY,  C(main) A GA with DPT 9.001   
        public const int SIG_KNX_ME_S_SPOINT_SBACKU         = SIG_KNX_ME_C_SPOINT_SBACKU+1;             //KNX: SETPOINT_STANDBY,  S(status) A GA with DPT 9.001   
        public const int SIG_KNX_ME_C_SPOINT_FREEZE         = SIG_KNX_ME_S_SPOINT_SBACKU+1;             //KNX: SETPOINT_STANDBY,  C(main) A GA with DPT 9.001   
        public const int SIG_KNX_ME_S_SPOINT_FREEZE         = SIG_KNX_ME_C_SPOINT_FREEZE+1;             //KNX: SETPOINT_FREEZE,   S(status) A GA with DPT 9.001 
        public const int SIG_KNX_ME_C_SPOINT_SBACKL         = SIG_KNX_ME_S_SPOINT_FREEZE+1;             //KNX: SETPOINT_STANDBY,  C(main) A GA with DPT 9.001 
        public const int SIG_KNX_ME_S_SPOINT_SBACKL         = SIG_KNX_ME_C_SPOINT_SBACKL+1;             //KNX: SETPOINT_STANDBY,  S(status) A GA with DPT 9.001 
        public const int SIG_KNX_ME_C_SPOINT_COOLATW        = SIG_KNX_ME_S_SPOINT_SBACKL+1;             //KNX: SETPOINT_COOLATW,  C(main) A GA with DPT 9.001 
        public const int SIG_KNX_ME_S_SPOINT_COOLATW        = SIG_KNX_ME_C_SPOINT_COOLATW+1;            //KNX: SETPOINT_COOLATW,  S(status) A GA with DPT 9.001 
        public const int SIG_KNX_ME_S_OUTDOOR_TEMP          = SIG_KNX_ME_S_SPOINT_COOLATW+1;            //KNX: SETPOINT_COOLATW,  S(status) A GA with DPT 9.001 
        public const int SIG_KNX_ME_S_FILTER                = SIG_KNX_ME_S_OUTDOOR_TEMP+1;              //KNX: FILTER,            S(status) A GA with DPT 1.003
        public const int SIG_KNX_ME_S_FILTER_RST            = SIG_KNX_ME_S_FILTER+1;                    //KNX: FILTER,            C(main) A GA with DPT 1.003

        public InternalKnx_Hvac mInternal;
        public ExternalME mExternal;
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        /// <summary>
        /// 0 is the only licence type acted on by the licence update method below.
        /// </summary>
        int licenseType;    //0: default, 1: g50, 2: tokens
        public const int COUNT_CONTROLLER_SIGNALS = 13;
        private SelroTor.V6CommObject _mComm;
        private List<UserGroupAddress> defaultGAList;

        #region Event Handler

        public override event EventHandler UpdateSignalsGridView;

        public override event EventHandler UpdateThisSignalGridView;

        public override event EventHandler UpdateNeedSave;

        public override event EventHandler AutoEnumKNXColMainHandler;

        public override event EventHandler StopUpdateSignalsGridView;
        #endregion

        #region Constructors
        /// <summary>
        /// The internal side uses the common DPT selection. Its grid and default-address events are
        /// routed through this project before the external side is created.
        /// </summary>
        public JalvirixProjectKnxMe(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true):base(_internal, _external, initializeForm)
        {
            AddressesStorer = new StoredHvacAddresses();

            mInternal = new InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);
            //Event handler subscribe
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mInternal.ParseDefaultGANode += ParseDefaultGANode;

            mExternal = new ExternalME(initializeForm);
            defaultGAList = new List<UserGroupAddress>();
            // OEM code 0 is always registered for this project type.
            OemCodes.Add(0);
        }

        #endregion

        #region Default GA
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// The sender is the XML node that holds the default group addresses, and each child
        /// becomes one entry. The list is replaced, not merged, so a second parse drops the earlier
        /// entries. A child without one of the four attributes throws before it is added.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            defaultGAList = new List<UserGroupAddress>();
            foreach(XmlNode node in (XmlNode)sender)
            {
                UserGroupAddress myGA = new UserGroupAddress();
                myGA.controllerIdx  = Convert.ToInt32(node.Attributes["ControllerIdx"].Value);
                myGA.groupIdx       = Convert.ToInt32(node.Attributes["GroupIdx"].Value);
                myGA.signalIdx      = Convert.ToInt32(node.Attributes["SignalIdx"].Value);
                myGA.groupAddress   = node.Attributes["GA"].Value;
                defaultGAList.Add(myGA);
            }
            

        }

        /// <summary>
        /// Builds the default group address for one signal. The signal index is moved to a 1-based
        /// value first, so signal 0 ends up as sub address 1 and never 0.
        /// </summary>
        private string GetDefaultGAValue(int controllerIdx, int groupIdx, int signalIdx)
        {
            signalIdx += 1;
            UInt16 newGA;
            // A group index of -1 means no group: the address is a plain number, signalIdx + 1,
            // offset by 15 (the value of SIG_KNX_ME_S_HEATMODE_IC) for controller 1. For example,
            // signal 2 on controller 1 gives 3 + 15 = 18.
            if (groupIdx == (-1))
            {
                newGA = (ushort)signalIdx;
                if(controllerIdx == 1)
                {
                    newGA += SIG_KNX_ME_S_HEATMODE_IC;
                }
            } 
            else
            {
                // Controller 1 is moved to 4 so that its four middle-group bands (4 to 7) never
                // overlap those of controller 0 (0 to 3).
                if(controllerIdx == 1)
                {
                    controllerIdx = 4;
                }

                // Groups are split into bands of 15, using the constant values 15, 30 and 45 as
                // thresholds. Each band restarts the main group at 1 and moves the middle group up
                // by one. Group 0, controller 0, signal 0 gives "1/0/1"; group 14 gives "15/0/1".
                if(groupIdx < SIG_KNX_ME_S_HEATMODE_IC)
                {
                    JalvirixKnx.ConvertStringToKNXAddress((groupIdx+ 1) + "/" + (controllerIdx + 0) + "/" + signalIdx, out newGA);
                }
                else if (groupIdx < SIG_KNX_ME_C_AUTOMODE_LS)
                {
                    JalvirixKnx.ConvertStringToKNXAddress((groupIdx + 1 - SIG_KNX_ME_S_HEATMODE_IC) + "/" + (controllerIdx + 1) + "/" + signalIdx, out newGA);
                }
                else if (groupIdx < SIG_KNX_ME_S_ECOMODE_ATW)
                {
                    JalvirixKnx.ConvertStringToKNXAddress((groupIdx + 1- SIG_KNX_ME_C_AUTOMODE_LS) + "/" + (controllerIdx + 2) + "/" + signalIdx, out newGA);
                }
                else
                {
                    JalvirixKnx.ConvertStringToKNXAddress((groupIdx + 1 - SIG_KNX_ME_S_ECOMODE_ATW) + "/" + (controllerIdx + 3) + "/" + signalIdx, out newGA);
                }
            }

            // The formatting follows the extended-address setting of the internal protocol, so the
            // same number can print differently when that setting changes.
            return JalvirixKnx.ConvertKNXAddressToString(newGA, 0x03, mInternal.useExtendedAddresses);
        }
        #endregion

        #region Overrides

        //Project type
        public override CompId CompatibilityID { get { return CompId.ME_AC_KNX; } }

        //XML Parsers
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        //External XML getters
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The DefaultGA element is appended to the node passed in, not to the returned
            // protocol element. It is written only when the list is non-empty, so an empty list
            // leaves no element at all.
            XmlElement protocolNode = mInternal.GetXMLProtocol(node, xDoc);
            if(defaultGAList.Count!=0)
            {
                XmlElement defaultGANode = xDoc.CreateElement("DefaultGA");
                foreach (UserGroupAddress groupAddress in defaultGAList)
                {
                    XmlElement defaultGAElement = xDoc.CreateElement("DefaultGAElement");
                    defaultGAElement.SetAttribute("ControllerIdx", groupAddress.controllerIdx.ToString());
                    defaultGAElement.SetAttribute("GroupIdx", groupAddress.groupIdx.ToString());
                    defaultGAElement.SetAttribute("SignalIdx", groupAddress.signalIdx.ToString());
                    defaultGAElement.SetAttribute("GA", groupAddress.groupAddress);
                    defaultGANode.AppendChild(defaultGAElement);
                }
                node.AppendChild(defaultGANode);
            }
            
            return protocolNode;
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        //XBL Protocol settings
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        //XBL data parsers
        public override bool PreXBLActions(out string messageError)
        {

            messageError = "";
            try
            {
                // The link table and both enabled lists are rebuilt from scratch on every call, so
                // repeated uploads never pile up entries from an earlier run.
                mLinkTable = new LinkTable();
                mInternal._enabledKnxObjects = new List<QuameTix.Protocols.KNX.KnxComObject>();
                mExternal._enabledMEObjects = new List<MeObject>();
                // The KNX and ME object lists are parallel: position i in one is the same signal
                // as position i in the other. Both enabled lists are filled in the same pass so
                // they stay aligned. Each object's external ID is its position in the enabled
                // list.
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    if (mInternal._knxObjects[i].Enabled == true)
                    {
                        QuameTix.Protocols.KNX.KnxComObject knxObject = new QuameTix.Protocols.KNX.KnxComObject(mInternal._knxObjects[i]);
                        // At this point the KNX external ID is only an index into the enabled ME
                        // list. The last loop of this method reads it that way before replacing
                        // it.
                        knxObject.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                        mInternal._enabledKnxObjects.Add(knxObject);

                        MeObject meObject = new MeObject(mExternal._meObjects[i]);
                        meObject.externalID = (short)mExternal._enabledMEObjects.Count;
                        mExternal._enabledMEObjects.Add(meObject);
                    }
                }

                // Must run after both enabled lists exist. It uses the ME external ID, which still
                // equals the shared position here, to find the matching KNX object.
                CreateConversionsTable();

                #region MultiSignal in ME

                // Several status objects in the same controller and group that report the same
                // signal index are merged into one link table collection. The device then serves
                // all of them from a single read.
                foreach (MeController cont in mExternal._g50List)
                {
                    foreach (MeGroup group in cont.groups)
                    {
                        List<MeObject> objectsInsideGroupStatus =
                            mExternal._enabledMEObjects
                                .Where(x => x.isStatus == true && x.g50ID == cont.index && x.groupID == group.idx)
                                .ToList();
                        List<int> differentSignalsIndex = objectsInsideGroupStatus
                                                            .Select(x => x.signalIndex)
                                                            .Distinct()
                                                            .ToList();
                        foreach (int signalIndex in differentSignalsIndex)
                        {
                            // Objects with signal index -1 are left out, so they never join a link
                            // table.
                            List<MeObject> grouppedObjects = objectsInsideGroupStatus
                                                                .Where(x => x.signalIndex == signalIndex && x.isStatus == true && x.signalIndex != -1)
                                                                .ToList();
                            // A single object for a signal index keeps its own external ID and
                            // conversion, and no link table is created for it.
                            if (grouppedObjects.Count > 1)
                            {
                                List<int> externals = new List<int>();
                                List<int> conversions = new List<int>();
                                foreach (MeObject obj in grouppedObjects)
                                {
                                    externals.Add(obj.externalID);
                                    conversions.Add(obj.conversionID);
                                }
                                // Collection type 0 is passed together with the external IDs and
                                // conversion IDs in the same order as the grouped objects. The
                                // returned number becomes the new external ID of each grouped
                                // object.
                                int numberLinkTable = mLinkTable.CreateLinkTableCollection(0, externals, conversions);
                                for (int i = 0; i < grouppedObjects.Count; i++)
                                {
                                    if (grouppedObjects[i].signalIndex == signalIndex)
                                    {
                                        // The object is found again by its config ID, because the
                                        // grouped list holds the ME objects taken from the enabled
                                        // list, not positions in it.
                                        int finalSignalStatusIndex = mExternal._enabledMEObjects
                                                                                .FindIndex(x => x.configID == grouppedObjects[i].configID);
                                        if (finalSignalStatusIndex != -1)
                                        {
                                            MeObject temporalObject = new MeObject(mExternal._enabledMEObjects[finalSignalStatusIndex]);
                                            temporalObject.useLinkTable = true;
                                            temporalObject.externalID = (short)numberLinkTable;
                                            // Once linked, the object's own conversion is replaced
                                            // by 0xFF. Its conversion now lives in the link table
                                            // entry, which was given the conversion IDs above.
                                            temporalObject.conversionID = 0xFF;
                                            mExternal._enabledMEObjects[finalSignalStatusIndex] = temporalObject;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                 // Runs after the link tables are set up, so it sees the final state of the
                 // enabled ME objects.
                 mExternal.UpdateG50CommError();
                #endregion

                // The KNX external ID is still the enabled ME index set in the first loop. It is
                // used here to fetch the matching ME object and is then replaced by the ID built
                // from that object. That object may by now point to a link table.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    QuameTix.Protocols.KNX.KnxComObject knxTmp = new QuameTix.Protocols.KNX.KnxComObject(mInternal._enabledKnxObjects[i]);
                    MeObject meTmp = new MeObject(mExternal._enabledMEObjects[knxTmp.ExternalID]);
                    knxTmp.ExternalID = (short)JalvirixMe.ConstructMEExternalID(meTmp);
                    mInternal._enabledKnxObjects[i] = knxTmp;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            
            return true;
        }
        /// <summary>
        /// Gives every enabled object a conversion ID. 0xFF means no conversion. Conversions are
        /// added to the shared active list, so the IDs are positions in that list.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;

            //Enabled KNX Conversion
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                int conversionID = 0xFF;

                // A KNX object gets a conversion only when it has at least one filter or
                // operation.
                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }
                QuameTix.Protocols.KNX.KnxComObject knxTmp = new QuameTix.Protocols.KNX.KnxComObject(mInternal._enabledKnxObjects[i]);
                knxTmp.ConversionID = (short)conversionID;
                mInternal._enabledKnxObjects[i] = knxTmp;
                
            }

            //Enabled ME Conversion
            for (int i = 0; i < mExternal._enabledMEObjects.Count; i++)
            {
                int conversionID = 0xFF;
                // The ME external ID is the shared enabled position here, so it also indexes the
                // matching KNX object.
                int iKNX = mExternal._enabledMEObjects[i].externalID;
                // A KNX-side filter alone is enough to force a conversion entry for the ME object.
                // That entry is built from the ME object's own filters and operations.
                if (mExternal._enabledMEObjects[i].filterIDs.Count > 0 || mExternal._enabledMEObjects[i].operationIDs.Count > 0 || mInternal._enabledKnxObjects[iKNX].FilterIDs.Count>0)
                {
                    
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledMEObjects[i].filterIDs,
                                                                            mExternal._enabledMEObjects[i].operationIDs, 
                                                                            mFilters,
                                                                            mOperations,
                                                                            activeConversions);
                    
                }
                MeObject meTmp = new MeObject(mExternal._enabledMEObjects[i]);
                meTmp.conversionID = (short)conversionID;
                mExternal._enabledMEObjects[i] = meTmp;
            }
        }

        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            
            return true;
        }

        #endregion

        #region Projects Unique
        /// <summary>
        /// Manages the licenses from ConfigurationInfo Command
        /// </summary>
        /// <param name="appLicense"></param>
        /// appLicense in this case defines the apllication limititions
        public override void UpdateProjectLicense(string appLicense)
        {
            int appValue = Convert.ToInt32(appLicense); //We suppose no error will happen
            if (licenseType == 0)
            {
                switch (appValue)
                {
                    // Application 50 gives one controller and 50 groups, the value of
                    // SIG_KNX_ME_C_FANSPEED_ENUM3 used as a number. The object limit is 10000.
                    case 50:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;

                        mExternal.maxControllers = 1;
                        mExternal.maxGroups = SIG_KNX_ME_C_FANSPEED_ENUM3;
                        break;
                    // Application 100 gives two controllers and 100 groups, the value of
                    // SIG_KNX_ME_C_SPOINT_DIS used as a number.
                    case 100:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;

                        mExternal.maxControllers = 2;
                        mExternal.maxGroups = SIG_KNX_ME_C_SPOINT_DIS;
                        break;
                    // Other values set the object limits to -1 and leave the controller and group
                    // limits as they were.
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }

        }   
        /// <summary>
        /// Selection 1 uses 100 objects, the value of SIG_KNX_ME_C_SPOINT_DIS. Any other selection
        /// clears the limits to -1 and then applies the device licence string, if one was given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = SIG_KNX_ME_C_SPOINT_DIS;
                    mExternal.maxObjects = SIG_KNX_ME_C_SPOINT_DIS;
                    break;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;

                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense!=null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled signals across all objects, not only the enabled list built for upload.
        /// It can therefore be called before the upload preparation runs.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeSignals = 0;
            foreach (QuameTix.Protocols.KNX.KnxComObject item in mInternal._knxObjects)
            {
                if (item.Enabled)
                {
                    activeSignals++;
                }
            }
            return activeSignals;
        }

        /// <summary>
        /// Returns the internal limit only. The external limit is always set to the same value in
        /// the licence methods shown here.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            return "-";
        }
        //Event reciever from the signal grid view
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel c = (CellModificationModel)sender;
            UpdateThisSignalGridView(c, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }
        #endregion
        #region SignalGridView Events
        /// <summary>
        /// Every time the datagridview updates the object, it passes as reference so can be safely checked for incoherences before assigning
        /// </summary>
        /// <param name="row"></param>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int recoveredIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            if (mExternal._meObjects[recoveredIndex].isStatus == false)
            {
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "T";
            }
            // Fixed signals lock their ME index, group and controller cells. The external columns
            // come after all internal columns, so their cell indices are offset by the internal
            // column count.
            if(mInternal._knxObjects[recoveredIndex].IsFixed == true)
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_GROUP].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CONTROLLER].ReadOnly = true;
            }
            // The descriptive, value, DPT and flag cells are always read-only. Only the listening
            // and sending address cells stay editable on every row.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
            return dataGridViewRow;
        }
        #endregion
    }

}
