/*
 * Contract for device details, namely battery level, IMEI, SIM ID, model, user agent, time zone
 * offset and device type, plus screen metrics and a screenshot call.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IDeviceMgr
    {
        // Device Description
        int BatteryLevel { get; }
        string DeviceIMEI { get; }
        string SimID { get; }
        string DeviceModel { get; }
        string UserAgent { get; }

        // Screens
        double ScreenSizeInInches { get; }
        int ScreenCount { get; }
        int ScreenWidth { get; }
        int ScreenHeight { get; }
        int ScreenRotation { get; }
        bool IsExtendedScreenActive { get; }

        /// <summary>
        /// The Get methods here take a screen index, while the properties above take none;
        /// GetScreenPrimary reports whether a given screen is the primary one.
        /// </summary>
        double GetScreenSizeInInches(int inScreen);
        int GetScreenWidth(int inScreen);
        int GetScreenHeight(int inScreen);
        bool GetScreenPrimary(int inScreen);
        int GetScreenRotation(int inScreen);

        void TakeScreenshot();
        int ClientTimeZoneOffset { get; }
        eDeviceType DeviceType { get; }
    }
}
