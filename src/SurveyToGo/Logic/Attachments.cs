/*
 * Keeps the attachments of one survey, which is passed in at construction. That survey is given to
 * every Attachment the collection creates, and its ID builds the filter returned by
 * GetSelectStatment. Each lookup goes through a FindAttachment overload (by type, by ID or by
 * case-insensitive name) that scans from index 0 and returns the first matching index, or -1 when
 * nothing matches. The GetAttachment methods turn that index into the element or null, and the RO
 * methods return the same objects through read-only interfaces. Removing by object or by ID first
 * resolves the index and does nothing when it is -1.
 */
using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
    public class Attachments : SurveyObjectCollection,IAttachmentsRO
    {
        public static string sTableName = "Attachments";

        private Survey mSurvey;

        public Attachments( Survey inSurvey )
        {
            mSurvey = inSurvey;
        }

        protected override string GetTableName()
        {
            return sTableName;
        }

        /// <summary>
        /// Factory override for the base collection; it uses the two-argument Attachment
        /// constructor with false, whereas AddNew uses the one-argument constructor.
        /// </summary>
        protected override SurveyObject CreateNewObject()
        {
            return new Attachment( mSurvey,false);
        }

        /// <summary>
        /// The new attachment is bound to the survey and appended at the end of the list before it
        /// is returned, so the caller fills in its fields on an object that is already in the
        /// collection.
        /// </summary>
        public Attachment AddNew()
        {
            Attachment attachment = new Attachment( mSurvey );
            Add( attachment );
            return attachment;
        }

        /// <summary>
        /// Produces a filter such as SurveyID = '&lt;guid&gt;' from the owning survey's ID, so only
        /// that survey's rows match.
        /// </summary>
        protected override string GetSelectStatment()
        {
            return string.Format( "SurveyID = '{0}'", mSurvey.ID );
        }

        public void Add( Attachment inAtcHdr )
        {
            List.Add( inAtcHdr );
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1; with Count 3, both 3 and -1 throw before RemoveAt
        /// is reached.
        /// </summary>
        public void Remove( int index )
        // Remove -- methode that removes the SrvAttachmentHeader based on the index that is passed
        {
            // Check to see if the index requested is still within bounds
            if( index > Count - 1 || index < 0 )
                throw new System.IndexOutOfRangeException( "SrvAttachmentHeader does not exist" );

            List.RemoveAt( index );
        }

        /// <summary>
        /// The match is made by AttachID, not by reference, so a different instance with the same
        /// ID removes the stored one; an unknown ID is ignored silently.
        /// </summary>
        public void Remove( Attachment inAtc )
        {
            int atcIdx = FindAttachment( inAtc.AttachID );
            if( atcIdx != -1 )
            {
                Remove( atcIdx );
            }
        }

        public void Remove(Guid inAttachID)
        {
            int atcIdx = FindAttachment( inAttachID );
            if( atcIdx != -1 )
            {
                Remove( atcIdx );
            }
        }

        public Attachment this[ int index ]
        // this -- property/default method, that returns a SrvAttachmentHeader object
        // based on the index that is passed.
        {
            get
            {
                return (Attachment) List[ index ];
            }
        }

        /// <summary>
        /// Returns the first attachment of the given type in list order, or null when none has it.
        /// </summary>
        public Attachment GetAttachment( eSurveyAttachmentType inAtcType)
        {
            int idx = FindAttachment( inAtcType );
            Attachment atx = null;
            if( idx != -1 )
            {
                atx = this[ idx ];
            }

            return atx;
        }

        public IAttachmnetRO GetAttachmentRO(eSurveyAttachmentType inAtcType)
        {
            return GetAttachment(inAtcType);
        }

        public Attachment GetAttachment(Guid inAtcID)
        {
            int idx = FindAttachment( inAtcID );
            Attachment atx = null;
            if( idx != -1 )
            {
                atx = this[ idx ];
            }

            return atx;
        }

        public IAttachmnetRO GetAttachmentRO(Guid inAtcID)
        {
            return GetAttachment(inAtcID);
        }

        /// <summary>
        /// The name match ignores case, so asking for "Logo" finds an attachment named "logo".
        /// </summary>
        public Attachment GetAttachment(string inAtcName)
        {
            int idx = FindAttachment( inAtcName );
            Attachment atx = null;
            if( idx != -1 )
            {
                atx = this[ idx ];
            }

            return atx;
        }

        public IAttachmnetRO GetAttachmentRO(string inAtcName)
        {
            return GetAttachment(inAtcName);
        }

        /// <summary>
        /// Collects every attachment of the type in list order; when none match, the result is an
        /// empty array rather than null.
        /// </summary>
        public Attachment[] GetByType( eSurveyAttachmentType inType)
        {
            List<Attachment> lsAtc = new List<Attachment>();
            foreach(Attachment atx in this)
            {
                if (atx.Type == inType)
                {
                    lsAtc.Add( atx );
                }
            }
            return lsAtc.ToArray();
        }

        public IAttachmnetRO[] GetByTypeRO(eSurveyAttachmentType inType)
        {
            return GetByType(inType);
        }

        public int FindAttachment(eSurveyAttachmentType inType)
        {
            int found = -1;

            // The loop condition found == -1 ends the scan after the first hit, so duplicates
            // resolve to the lowest index.
            for( int i = 0; found == -1 && i < List.Count; i++ )
            {
                if( inType == this[i].Type )
                {
                    found = i;
                }
            }

            return found;
        }

        /// <summary>
        /// Not currently being used, but there if we need to find
        /// first attachment of type inType and with flag inFlag
        /// </summary>
        /// <param name="inType"></param>
        /// <param name="inFlag"></param>
        /// <returns></returns>
        public int FindAttachment(eSurveyAttachmentType inType, eAttachmentFlags inFlag)
        {
            int found = -1;

            for (int i = 0; found == -1 && i < List.Count; i++)
            {
                // Both the type and the flag must match; the flag test is passed to
                // Utils.IsFlagSet with the enum value cast to int.
                if (inType == this[i].Type && Utils.IsFlagSet(this[i].Flags, (int)inFlag))
                {
                    found = i;
                }
            }

            return found;
        }

        public int FindAttachment(Guid inAtcID)
        {
            int found = -1;

            for( int i = 0; found == -1 && i < List.Count; i++ )
            {
                if ( inAtcID == this[i].AttachID )
                {
                    found = i;
                }
            }

            return found;
        }

        public int FindAttachment(string inName)
        {
            int found = -1;

            for( int i = 0; found == -1 && i < List.Count; i++ )
            {
                // String.Compare with ignoreCase true, which uses the current culture's case
                // rules.
                if( String.Compare( inName, this[i].Name, true ) == 0 )
                {
                    found = i;
                }
            }

            return found;
        }

        #region IAttachmentsRO Members


        /// <summary>
        /// The index is not checked here; an out-of-range value surfaces as the exception from the
        /// underlying List.
        /// </summary>
        public IAttachmnetRO GetAttachmentRO(int index)
        {
           return this[index];
        }

        #endregion
    }
}
