/*
 * Request and result payloads for listing a player's compensations and claiming one by its numeric
 * guid.
 */
using System;

namespace Bellanor.Core.LiveOps
{
    public struct ClaimCompensationRequest
    {
        public uint guid;

        /// <summary>
        /// Obsolete makes any use a compiler warning; the other attribute records the SDK version
        /// of the deprecation.
        /// </summary>
        [ObsoleteInSdkVersion("3.0.0")]
        [Obsolete]
        public string gameCode;
    }

    public struct ClaimCompensationResult
    {
        public bool successful;
        public string message;
    }

    public struct GetCompensationsRequest
    {
        public string playFabID;
        
        [ObsoleteInSdkVersion("3.0.0")]
        [Obsolete]
        public string gameCode;
    }

    public struct GetCompensationsResult
    {
        public bool          successful;
        public string        message;
        public KoCompensation[] data;
    }
}
