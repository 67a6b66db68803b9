// Stand-in for UnityEngine.HideFlags, written for this project: headless, not Unity (the flags have no effect here).
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Lacks Unity's None and HideInInspector flags.
        /// </summary>
        HideInHierarchy = 1,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = DontSaveInEditor | DontSaveInBuild | DontUnloadUnusedAsset,
        HideAndDontSave = HideInHierarchy | DontSave | NotEditable,
    }
}
