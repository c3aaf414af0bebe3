/*
 * Routes saving and loading for another object, the helpee, to its own methods chosen by
 * save-format version. The constructor scans the helpee by reflection for methods tagged with
 * VersionedSaveMethod or VersionedLoadMethod and stores a delegate for each version. Save and Load
 * then pick a version from the context, falling back to fallbackSaveVersionFormat, and invoke the
 * matching delegate; when none matches they log, call onUnableToSave or onUnableToLoad, and
 * return. Subclasses can change how the version is chosen by overriding the two version methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Bellanor.Core.Serialization
{
    public class KoSerializationHelper : ISavableSystem, IEventListener
    {
        public delegate void LoadMethodDelegate(KoLoadingContext context);
        public delegate void SaveMethodDelegate(KoSavingContext context);
        public delegate void UnableToSaveDelegate(KoSavingContext context);
        public delegate void UnableToLoadDelegate(KoLoadingContext context);

        public object helpee
        {
            get;
            protected set;
        }

        /// <summary>
        /// Keyed by the version in each attribute; a value may be a multicast delegate when several
        /// methods share a version.
        /// </summary>
        private Dictionary<Version, LoadMethodDelegate> loadMethods;
        private Dictionary<Version, SaveMethodDelegate> saveMethods;

        /// <summary>
        /// Used whenever a context yields no version, which for saving is always the case unless
        /// GetVersionForSaveContext is overridden.
        /// </summary>
        public Version fallbackSaveVersionFormat;
        public UnableToSaveDelegate onUnableToSave;
        public UnableToLoadDelegate onUnableToLoad;

        public KoSerializationHelper(object helpee)
        {
            this.helpee = helpee;

            this.saveMethods = new Dictionary<Version, SaveMethodDelegate>();
            this.loadMethods = new Dictionary<Version, LoadMethodDelegate>();

            // The lookup tables are filled before any Save or Load can run; the helpee must be
            // non-null here since its type is read by reflection.
            this.FindSaveMethods();
            this.FindLoadMethods();
        }

        public void Save(KoSavingContext context)
        {
            // The base GetVersionForSaveContext returns null, so the fallback version is what
            // selects the save method by default.
            Version version = this.GetVersionForSaveContext(context) ?? this.fallbackSaveVersionFormat;

            SaveMethodDelegate saveMethod;
            if (!this.saveMethods.TryGetValue(version, out saveMethod) || saveMethod == null)
            {
                KoLogger.LogError("Serialization", string.Format("[KoSerializationHelper] Save: Could not find save method for version {0}. Unable to save", version.AsString));
                if (this.onUnableToSave != null)
                {
                    this.onUnableToSave(context);
                }
                return;
            }

            // A combined delegate runs every method registered for this version, in the order they
            // were added.
            saveMethod(context);
        }

        public void Load(KoLoadingContext context)
        {
            Version version = this.GetVersionFromLoadContext(context) ?? this.fallbackSaveVersionFormat;

            KoLogger.Log("Serialization", "[KoSerializationHelper] Load: Last saved version was " + version.AsString);

            LoadMethodDelegate loadMethod;
            if (!this.loadMethods.TryGetValue(version, out loadMethod) || loadMethod == null)
            {
                // loadResult is set before onUnableToLoad runs, so the callback sees it and may
                // replace it.
                context.loadResult = KoLoadingContext.LoadResult.ErrorOccuredUseBackup;
                KoLogger.LogError("Serialization", "[KoSerializationHelper] Load: Unable to find load method for version " + version.AsString);
                if (this.onUnableToLoad != null)
                {
                    this.onUnableToLoad(context);
                }
                return;
            }

            loadMethod(context);
        }

        public virtual Version GetVersionFromLoadContext(KoLoadingContext loadingContext)
        {
            // Reads the same key the saving context writes, as the int it is written as. When it is
            // absent or does not deserialize, fallbackSaveVersionFormat is used, which must be set
            // or this throws.
            return new Version((uint)loadingContext.LoadObject<int>(KoLoadingContext.SAVE_FORMAT_VERSION, (int)fallbackSaveVersionFormat.AsUInt));
        }

        /// <summary>
        /// Override to choose the save version from the context; returning null defers to
        /// fallbackSaveVersionFormat.
        /// </summary>
        public virtual Version GetVersionForSaveContext(KoSavingContext savingContext)
        {
            return null;
        }

        protected void FindSaveMethods()
        {
            this.saveMethods.Clear();

            // Public and private instance methods of the helpee's runtime type are searched;
            // private methods declared only on its base classes are not returned by GetMethods.
            MethodInfo[] methods = this.helpee.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < methods.Length; i++)
            {
                MethodInfo methodInfo = methods[i];

                // Inherited attributes count too; a method carrying the attribute more than once
                // is registered once per attribute.
                object[] customAttributes = methodInfo.GetCustomAttributes(typeof(VersionedSaveMethod), true);
                for (int j = 0; j < customAttributes.Length; j++)
                {
                    Delegate genericSaveMethod = null;

                    VersionedSaveMethod versionedSaveMethod = customAttributes[j] as VersionedSaveMethod;
                    try
                    {
                        // Binding fails when the method's signature doesn't match
                        // SaveMethodDelegate (one KoSavingContext parameter, void return); the
                        // error is logged and the method is skipped.
                        genericSaveMethod = Delegate.CreateDelegate(typeof(SaveMethodDelegate), this.helpee, methodInfo);
                    }
                    catch
                    {
                        KoLogger.LogError("Serialization", string.Format("[KoSerializationHelper] Unable to create save delegate for function \"{0}\"", methodInfo.Name));
                    }

                    if (versionedSaveMethod != null && genericSaveMethod != null)
                    {
                        // A second method with the same version is chained after the first rather
                        // than replacing it, so both run on Save.
                        if (this.saveMethods.ContainsKey(versionedSaveMethod.version))
                        {
                            //NOTE: Combines multi-cast delegates
                            this.saveMethods[versionedSaveMethod.version] = (SaveMethodDelegate)Delegate.Combine(this.saveMethods[versionedSaveMethod.version], (SaveMethodDelegate)genericSaveMethod);
                        }
                        else
                        {
                            this.saveMethods[versionedSaveMethod.version] = (SaveMethodDelegate)genericSaveMethod;
                        }
                    }
                }
            }
        }

        protected void FindLoadMethods()
        {
            this.loadMethods.Clear();

            MethodInfo[] methods = this.helpee.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < methods.Length; i++)
            {
                MethodInfo methodInfo = methods[i];

                object[] customAttributes = methodInfo.GetCustomAttributes(typeof(VersionedLoadMethod), true);
                for (int j = 0; j < customAttributes.Length; j++)
                {
                    Delegate genericLoadMethod = null;

                    VersionedLoadMethod versionedLoadMethod = customAttributes[j] as VersionedLoadMethod;
                    try
                    {
                        // Binding needs the LoadMethodDelegate signature: one KoLoadingContext
                        // parameter and a void return.
                        genericLoadMethod = Delegate.CreateDelegate(typeof(LoadMethodDelegate), this.helpee, methodInfo);
                    }
                    catch
                    {
                        KoLogger.LogError("Serialization", string.Format("[KoSerializationHelper] Unable to create load delegate for function \"{0}\"", methodInfo.Name));
                    }

                    if (versionedLoadMethod != null)
                    {
                        if (this.loadMethods.ContainsKey(versionedLoadMethod.version))
                        {
                            //NOTE: Combines multi-cast delegates
                            this.loadMethods[versionedLoadMethod.version] = (LoadMethodDelegate)Delegate.Combine(this.loadMethods[versionedLoadMethod.version], (LoadMethodDelegate)genericLoadMethod);
                        }
                        else
                        {
                            this.loadMethods[versionedLoadMethod.version] = (LoadMethodDelegate)genericLoadMethod;
                        }
                    }
                }
            }
        }
    }
}
