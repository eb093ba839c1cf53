/*
 * Client platform bits: AllWindows (31) joins the five lowest, AllJSEnabled (246) leaves out Web
 * and MobileWeb, and Default equals AllJSEnabled.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()] 
    public enum eClientTypes
    {
        None = 0,
        Web = 1,
        PC = 2,
        PDA = 4,
        MobileWeb = 8,
        SmartPhone = 16,
        Android = 32,
        Xamarin = 64,
        MAUI = 128,
        AllWindows = 31,
        AllJSEnabled = 246,
        All = 255,
        Default = AllJSEnabled
      }
}
