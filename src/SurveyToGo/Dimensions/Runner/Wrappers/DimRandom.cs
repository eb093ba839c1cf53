/*
 * Keeps a script's random seed and hands out generators derived from it. Each getter builds a new
 * System.Random from a seed, so equal seeds give equal sequences. Only NextRandom and NextSeed
 * advance the seed, each by replacing it with the first Next() of a generator seeded with it. The
 * current seed is saved and restored, while the constructor seed stays fixed for
 * InitialMetaDataRandom.
 */
using System;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimRandom : DimWrapper
    {
        private Random  mRandom;
        private Int32   mSeed;
        private Int32   mInitialSeed;

        public DimRandom(DimScriptRunner inRunner, Int32 inRandomSeed) : base(inRunner) 
        {
            mSeed = inRandomSeed;
            mRandom = new Random(mSeed);
            mInitialSeed = mSeed;
        }

        public Int32 Seed
        {
            get { return mSeed; }
            set
            {
                mSeed = value;
                mRandom = new Random(mSeed);
            }
        }

        /// <summary>
        /// Always uses the seed given to the constructor, unaffected by the Seed setter, Restore or
        /// the advancing getters.
        /// </summary>
        public Random InitialMetaDataRandom
        {
            get
            {
                return new Random(mInitialSeed);
            }
        }

        public Random Random
        {
            get
            {
                return new Random(mSeed);
            }
        }

        public Random NextRandom
        {
            get
            {
                // Returns a generator on the current seed and then advances the seed. With seed s,
                // the caller gets Random(s), and the next call uses Random(s).Next() as its seed.
                Random retVal = new Random(mSeed);
                mSeed = retVal.Next();
                return retVal;
            }
        }

        public Int32 NextSeed
        {
            get
            {
                // Advances the seed the same way NextRandom does, but returns the new seed itself.
                Random r = new Random(mSeed);
                mSeed = r.Next();
                return mSeed;
            }
        }

        public override DimSaveableData Save()
        {
            DimSaveableData Data = base.Save();
            Data["Seed"] = mSeed;
            return Data;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
            // Goes through the Seed setter so the generator is rebuilt. The stored value must
            // unbox as Int32.
            Seed = (Int32)inRestoreInformation["Seed"];
        }
    }
}
