/*
 * Bit flags for target platforms. Single bits name one platform, and the wider members are unions
 * meant for testing with bitwise AND.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [Flags]
    public enum ePlatform
    {
        [HideMe]
        None = 0x0,
        Web = 0x1,
        PC = 0x2,
        [HideMe]
        PDA = 0x4,
        [HideMe]
        MobileWeb = 0x8,
        [HideMe]
        SmartPhone = 0x10,
        Android = 0x20,
        [HideMe]
        XAndroid = 0x40,
        XIOS = 0x80,
        [HideMe]
        XUWP = 0x100,
        /// <summary>
        /// 0x1c0 is XAndroid, XIOS and XUWP together (0x40 | 0x80 | 0x100).
        /// </summary>
        [HideMe]
        Xamarin = 0x1c0,
        /// <summary>
        /// 0x220 is the Android bit 0x20 plus bit 0x200, which has no member of its own.
        /// </summary>
        MAndroid = 0x220,
        MIOS = 0x400,
        [HideMe]
        MPC = 0x800,
        /// <summary>
        /// 0xe00 is bit 0x200 together with MIOS and MPC.
        /// </summary>
        [HideMe]
        MAUI = 0xe00,
        /// <summary>
        /// 0x1f is the five lowest flags, Web through SmartPhone.
        /// </summary>
        [HideMe]
        AllWindows = 0x1f,
        /// <summary>
        /// 0x1e2 is PC, Android, XAndroid, XIOS and XUWP.
        /// </summary>
        [HideMe]
        AllJSEnabled = 0x1e2,
        /// <summary>
        /// 0x1ff sets the nine bits 0x1 through 0x100.
        /// </summary>
        [HideMe]
        All = 0x1ff
    }
}
