/*
 * Carries the SIM state, network type and cellular signal value for two numbered slots, plus one
 * overall network state. Each setter carries HideMe, while the getters do not.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public class OnSignalStrengthChangedParams
    {
        #region Properties

        public eSimState SimState_1 { get; [HideMe]set; }
        public eSimState SimState_2 { get; [HideMe]set; }
        public String NetworkType_1 { get; [HideMe]set; }
        public String NetworkType_2 { get; [HideMe]set; }
        public eNetworkState State { get; [HideMe]set; }
        public int Signal_Cellular_1 { get; [HideMe]set; }
        public int  Signal_Cellular_2 { get; [HideMe]set; }

        #endregion
    }
}
