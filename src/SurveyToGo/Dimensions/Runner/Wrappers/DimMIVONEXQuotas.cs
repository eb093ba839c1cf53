using System.Text;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimSTGQuotas : DimWrapper
    {
        public DimSTGQuotas(DimScriptRunner inRunner) : base(inRunner) { }

        /// <summary>
        /// Determines if any of the quotas have filled.
        /// </summary>
        public bool HasFilledQuota(string inQuotaName)
        {
            return Runner.Engine.GetQuotaMgr().HasFilledQuota(inQuotaName);
        }

        /// <summary>
        /// Determines if any of the quotas have been set to fill at the
        /// current value.
        /// </summary>
        public bool HasCurrentSetQuota(string inQuotaName)
        {
            return Runner.Engine.GetQuotaMgr().HasCurrentSetQuota(inQuotaName);
        }

        /// <summary>
        /// Returns maximum fill count for all quotas for a given name
        /// </summary>
        /// <param name="inQuotaName">Quota name to retrieve the total for</param>
        /// <returns>Max Fill value</returns>
        public int GetQuotaTotal(string inQuotaName)
        {
            return Runner.Engine.GetQuotaMgr().GetQuotaTotal(inQuotaName);
        }

        /// <summary>
        /// Returns current fill count for all quotas for a given name.
        /// </summary>
        public int GetQuotaCurrent(string inQuotaName)
        {
            return Runner.Engine.GetQuotaMgr().GetQuotaCurrent(inQuotaName);
        }

        /// <summary>
        /// Runs the engine's bucket quota evaluation and writes the result and filtered-out flag
        /// into the runner's shared run arguments. A true result stops the script through Break.
        /// </summary>
        public void CheckQuotas()
        {
            System.Text.StringBuilder MessageBuilder = new System.Text.StringBuilder();
            Runner.RunArgs.outQuotaResult = Runner.Engine.HandleBucketQuestion(null, ref Runner.RunArgs.refJumpInfo, Runner.RunArgs.ioArgs, MessageBuilder, false, out Runner.RunArgs.outFilteredOut);
            // Any messages the engine collected are shown only in the emulator.
            if (MessageBuilder.Length > 0)
            {
                Runner.DoEmulatorMessage(MessageBuilder.ToString());
            }
            if (Runner.RunArgs.outQuotaResult)
            {
                Runner.Break = true;
            }
        }
    }
}
