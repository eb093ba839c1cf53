/*
 * Describes one item to transfer: its ID, file name, version and transfer type, with IsURL worked
 * out from the type.
 */
using System;
using SurveyToGo.WebServices.Services.Clients;
namespace SurveyToGo.Pocket.ExtraTools
{
    public class TransferItemInfo
    {
        /// <summary>
        /// A value of -1 means no final size has been set.
        /// </summary>
        public long FinalDownloadedSize = -1;//Can be used to set final size instead of reading it from the file.
        public TransferItemInfo(Guid inItemID, string inFileName, int inVersion, eTransferItemType inType)
        {
            FileName = inFileName;
            Version = inVersion;
            ItemID = inItemID;
            Type = inType;
            // IsURL is true only for TransferURL and TransferSharedURL; every other type gives
            // false.
            switch (inType)
            {
                case eTransferItemType.TransferURL:
                case eTransferItemType.TransferSharedURL:
                    IsURL = true;
                    break;
                default:
                    IsURL = false;
                    break;
            }
        }

        public string FileName;
        public int Version;        
        public Guid ItemID;
        public bool IsURL;
        public eTransferItemType Type;

        /// <summary>
        /// Returns the file name, which is what shows when the item is displayed as text.
        /// </summary>
        public override string ToString()
        {
            return FileName;
        }
    }
}
