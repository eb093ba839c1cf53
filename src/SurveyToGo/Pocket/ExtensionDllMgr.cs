/*
 * Loads and caches plug-in assemblies stored as attachments, each identified by a Guid.
 * GetExtensionDll searches the session, survey and subject caches in that order. Otherwise it
 * loads the assembly, creates the first type that implements IExtensionDll, calls Init and files
 * the instance in the cache chosen by its LoadMode. EndSession, EndSurvey and EndSubject call
 * Shutdown on every instance in the matching cache and empty it, so the next lookup loads a fresh
 * instance; the Start methods do nothing. One shared instance is reached through Manager.
 */
using System;
using System.Collections;
using System.Reflection;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    public sealed class ExtensionDllMgr
    {
        /// <summary>
        /// Created on the first access to Manager and never reset here.
        /// </summary>
        private static ExtensionDllMgr sThis = null;
        private Hashtable mSessionTable = new Hashtable();
        private Hashtable mSurveyTable = new Hashtable();
        private Hashtable mSubjectTable = new Hashtable();

        /// <summary>
        /// Private so instances come only from Manager. It subscribes to the attachment manager's
        /// Added, Changed and Removed events.
        /// </summary>
        private ExtensionDllMgr()
        {
            SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.Added += new SurveyToGo.Pocket.ExtraTools.AttachmentChangedHandler(Manager_Added);
            SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.Changed += new SurveyToGo.Pocket.ExtraTools.AttachmentChangedHandler(Manager_Changed);
            SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.Removed += new SurveyToGo.Pocket.ExtraTools.AttachmentChangedHandler(Manager_Removed);
        }

        public static ExtensionDllMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new ExtensionDllMgr();
                }
                return sThis;
            }
        }

        #region transaction logic
        public void StartSession()
        {
            
        }
        public void EndSession()
        {
            ClearTable(mSessionTable);
        }
        public void StartSurvey()
        {
        }
        public void EndSurvey()
        {
            ClearTable(mSurveyTable);
        }
        public void StartSubject()
        {
        }
        public void EndSubject()
        {
            ClearTable(mSubjectTable);
        }

        /// <summary>
        /// Returns null when the extension cannot be loaded or its Init fails. Because failed loads
        /// are not cached, each later call tries the load again.
        /// </summary>
        public IExtensionDll GetExtensionDll(Guid inID)
        {
            ExtensionDllInstance instance = null;

            if (mSessionTable.ContainsKey(inID))
            {
                instance = (ExtensionDllInstance)mSessionTable[inID];
            }
            else if (mSurveyTable.ContainsKey(inID))
            {
                instance = (ExtensionDllInstance)mSurveyTable[inID];
            }
            else if (mSubjectTable.ContainsKey(inID))
            {
                instance = (ExtensionDllInstance)mSubjectTable[inID];
            }
            else
            {
                instance = CreateInstance(inID);
            }

            return (instance != null) ? instance.Dll : null;
        }

        private ExtensionDllInstance CreateInstance(Guid inID)
        {
            ExtensionDllInstance instance = null;

            try
            {
                // The value returned by GetAttachment is used as the assembly's file path.
                Assembly a = Assembly.LoadFrom(SurveyToGo.Pocket.ExtraTools.AttachmentMgr.Manager.GetAttachment(inID, null));
                IExtensionDll newDll = null;

                bool isValidType = false;

                // Scans types in assembly order. A type whose creation throws is logged and the
                // scan moves to the next type, while the first success ends the loop.
                foreach (Type t in a.GetTypes())
                {
                    Type[] r = t.GetInterfaces();
                    isValidType = false;
                    foreach (Type cur in r)
                    {
                        if (cur == typeof(IExtensionDll))
                        {
                            isValidType = true;
                            break;
                        }
                    }

                    if (isValidType)
                    {
                        try
                        {
                            // Assembly.CreateInstance by full name uses the type's public
                            // parameterless constructor.
                            newDll = (IExtensionDll)a.CreateInstance(t.FullName);

                            break;
                        }
                        catch (System.Exception exx) 
                        {
                            Logger.AddExceptionTraceHard("Could not load type", exx); 
                        }
                    }
                }

                if (newDll != null)
                {
                    instance = new ExtensionDllInstance();
                    instance.Dll = newDll;

                    bool result = false;
                    // An Init that throws is treated the same as one that returns false.
                    try
                    {
                        result = instance.Dll.Init();
                    }
                    catch { result = false; }
                    if (result)
                    {
                        // A LoadMode outside these three cases is cached nowhere, so the instance
                        // is returned but every later lookup creates another one.
                        switch (newDll.LoadMode)
                        {
                        case eLoadMode.OnceForSession:
                            {
                                // Hashtable.Add throws on an existing key. However,
                                // GetExtensionDll checks all three tables before calling here, so
                                // an ID arrives only when it is absent from all of them.
                                mSessionTable.Add(inID, instance);
                                break;
                            }
                        case eLoadMode.OnceForSurvey:
                            {
                                mSurveyTable.Add(inID, instance);
                                break;
                            }
                        case eLoadMode.OnceForSubject:
                            {
                                mSubjectTable.Add(inID, instance);
                                break;
                            }
                        }
                    }
                    else
                    {
                        instance = null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.AddExceptionTraceHard("Could not load extension", ex);
            }

            return instance;
        }

        private class ExtensionDllInstance
        {
            public IExtensionDll Dll = null;
        }

        /// <summary>
        /// Shutdown errors on one instance are swallowed so the rest still shut down. The table is
        /// cleared even if the enumeration itself fails.
        /// </summary>
        private void ClearTable(Hashtable ioTable)
        {
            try
            {
                foreach (ExtensionDllInstance i in ioTable.Values)
                {
                    try { i.Dll.Shutdown(); }
                    catch { }
                }
            }
            catch { }

            ioTable.Clear();
        }

        #endregion

        #region Managing managers
        void Manager_Added(Guid inAttachmentID)
        {
        }

        void Manager_Changed(Guid inAttachmentID)
        {
        }

        void Manager_Removed(Guid inAttachmentID)
        {
        }

        #endregion
    }

}
