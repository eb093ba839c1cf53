/*
 * Marks fields and properties for code generation and carries its options as named properties,
 * such as platform exclusion, minimum version and global naming. The parameterless form is the
 * same as passing false. The version form sets only NotBeforeVersion and leaves Generate false.
 */
using System;

namespace SurveyToGo.Logic
{
   /// <summary>
   /// Attribute used to tag which Fields/Properties need to be generated.
   /// </summary>
   [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
   public class CodeGenAttribute : Attribute
   {
      public CodeGenAttribute () : this(false)
      {
      }

      public CodeGenAttribute (Boolean inGenerate)
      {
         mGenerate = inGenerate;
      }

      public CodeGenAttribute (String inNotBeforeVersion)
      {
         mNotBeforeVersion = inNotBeforeVersion;
      }

      public String NotBeforeVersion
      {
         get { return mNotBeforeVersion; }
         set { mNotBeforeVersion = value; }
      }

      public Boolean Generate
      {
         get { return mGenerate; }
         set { mGenerate = value; }
      }

      public eCodeGenPlatform NotOnPlatform
      {
         get { return mPlatform; }
         set { mPlatform = value; }
      }

      public eCodeGenFlags RemoveWhenSet
      {
         get { return mRemoveWhenSet; }
         set { mRemoveWhenSet = value; }
      }

      public Boolean IsGlobal
      {
         get { return mIsGlobal; }
         set { mIsGlobal = value; }
      }

      public Boolean UsesGlobal
      {
         get { return mUsesGlobal; }
         set { mUsesGlobal = value; }
      }

      public String GlobalName
      {
         get { return mGlobalName; }
         set { mGlobalName = value; }
      }

      /// <summary>
      /// These start as false or empty unless set by a constructor or a named argument.
      /// </summary>
      private Boolean mGenerate = false;
      private Boolean mIsGlobal;
      private Boolean mUsesGlobal = false;
      private eCodeGenPlatform mPlatform;
      private eCodeGenFlags mRemoveWhenSet;
      private String mNotBeforeVersion;
      private String mGlobalName = String.Empty;
   }
}
