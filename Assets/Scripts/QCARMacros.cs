using UnityEngine;

/// <summary>
/// Utility methods and types for calling into QCAR native code.
/// </summary>
internal struct QCARMacros
{
    /// <summary>
    /// Native library name for QCAR calls; it has to match the plugin file.
    /// </summary>
    public const string PLATFORM_DLL = "QCARWrapper";

}
